/* Stand-in for the game's score server, on loopback: players kept in memory by player_code. */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;

public class ScoreServer {
	class Player { public string name = ""; public int best; }
	Dictionary<string, Player> players = new();

	public ScoreServer (int port) {
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
	}

	void Answer (HttpListenerContext context) {
		var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
		object answer;
		lock (players) {
			string code = form["player_code"] ?? "";
			if (!players.TryGetValue(code, out Player me)) players[code] = me = new Player();
			List<Player> ranking = players.Values.Where(x => x.name != "").OrderByDescending(x => x.best).ToList();
			int position = ranking.IndexOf(me) + 1, first = Math.Max(0, Math.Min(position - 5, ranking.Count - 9));
			switch (Path.GetFileName(context.Request.Url.AbsolutePath)) {
				case "UpdateScore":
					me.best = Math.Max(me.best, int.Parse(form["best_score"]));
					answer = new { status = new { code = 200, status = "Score updated" } };
					break;
				case "RegisterPlayerName":
					string name = form["player_name"] ?? "";
					if (name != "") me.name = name;
					answer = new { status = name != "" ? new { code = 200, status = "Name registered" } : new { code = 400, status = "Empty name" } };
					break;
				case "GetScoreboard":
					var items = ranking.Take(10).Select(x => new { player_name = x.name, best_score = x.best }).ToList();
					answer = new { items, extra = new { length = items.Count } };
					break;
				default: /* GetPlayerPosition */
					answer = new { items = ranking.Skip(first).Take(9).Select((x, i) => new { position = first + i + 1, player_name = x.name, best_score = x.best }), extra = new { player_position = position } };
					break;
			}
		}
		context.Response.Close(JsonSerializer.SerializeToUtf8Bytes(answer), false);
	}
}
