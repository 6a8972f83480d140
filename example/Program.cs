/* Example host, in Unity's place: builds the scenes, presses the buttons, holds space and runs the engine's loop. */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays one whole session with no one at the keys. args[0] is the name sent to the scoreboard and
/// must be given; args[1], if given, is the frame at which space is released, 600 otherwise.
/// </summary>
public class Program {
	static ScoreServer server;

	static public void Main (string[] args) {
		Setup();
		// Setup must come first, since LoadLevel clears every object and routine and then builds
		// the scene through Application.load.
		Application.LoadLevel("StartScreen");
		GameObject.Find("Start").GetComponent<Start>().StartGame();
		Orbit orbit = GameObject.Find("Ship").GetComponent<Orbit>();
		// Holding space keeps the ship on a wider orbit; the loop below ends only once the
		// game-over panel turns active.
		Input.keys.Add("space");
		Run(1);
		for (int frame = 1; !orbit.gameOverPanel.gameObject.active; frame++) {
			// With args[1] = 300, space is released after 300 frames, that is 6 s of game time at
			// 0.02 s a frame.
			if (frame == (args.Length > 1 ? int.Parse(args[1]) : 600)) Input.keys.Remove("space");
			Run(1);
			// Every 150 frames, 3 s of game time, prints score, life and level.
			if (frame % 150 == 0) Console.WriteLine(orbit.scoreText.text + " | " + orbit.lifeText.text + " | " + orbit.levelText.text);
		}
		Console.WriteLine(orbit.currentScore.text + " | " + orbit.bestScore.text);
		Run(1);
		orbit.ScoreBoard();
		Run(1);
		Scoreboard board = GameObject.Find("Scoreboard").GetComponent<Scoreboard>();
		GameObject.Find("Player Name Field").GetComponent<Text>().text = args[0];
		board.RegisterPlayerName();
		Run(3);
		Console.WriteLine("Scoreboard:\n" + GameObject.Find("Score Text").GetComponent<GUIText>().text + "Around you:\n" + GameObject.Find("Best Score Text").GetComponent<GUIText>().text);
		board.PlayAgain();
		Console.WriteLine("Scene: " + Application.loadedLevelName);
	}

	static public void Setup () {
		// Built once per process: the tests call Setup for each test, and a second listener on the
		// same port would fail to start.
		server ??= new ScoreServer(18090);
		WebServices.serviceUrl = "http://127.0.0.1:18090";
		// Any name other than the two tested here builds the scoreboard scene.
		Application.load = name => {
			if (name == "StartScreen") new GameObject("Start").AddComponent<Start>();
			else if (name == "LoadingScene") GameScene();
			else ScoreboardScene();
		};
	}

	static public void Run (int frames) {
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	static public void GameScene () {
		// Each sound gets an object named after it, and that name is how it is found.
		foreach (string sound in new[] { "Main Song", "Lap Completed", "Asteroid Explosion", "Shield Hit Asteroid", "Life Hit", "Boost Hit", "Shield Hit", "Ship Explosion" })
			new GameObject(sound).AddComponent<AudioSource>();
		// The engine's collision pass compares radii: the ship, 6 away, stays clear of the planet,
		// since 6 > 3 + 0.5.
		GameObject planet = new GameObject("Planet") { tag = "planet", radius = 3 };
		GameObject ship = new GameObject("Ship") { radius = 0.5f };
		ship.transform.position = new Vector3(0, 6, 0);
		Orbit orbit = ship.AddComponent<Orbit>();
		orbit.objectToOrbit = planet.transform;
		orbit.orbitAxis = new Vector3(0, 0, 1);
		orbit.playMusic = true;
		orbit.lifeText = Label("Life: 3");
		orbit.scoreText = Label("Score: 0");
		orbit.levelText = Label("Level: 1");
		orbit.currentScore = Label("");
		orbit.bestScore = Label("");
		orbit.tapAnywhere = Label("Tap anywhere");
		orbit.gameOverPanel = new GameObject("Game Over Panel").AddComponent<RectTransform>();
		orbit.shipShield = new GameObject("Ship Shield");
		orbit.resumeBtn = new GameObject("Resume Button");
		orbit.pauseBtn = new GameObject("Pause Button");
		// The prefabs are inactive, so Find, tag searches and collisions skip them; Instantiate
		// makes active copies with the same tag and radius.
		orbit.asteroidExplosion = Prefab("asteroid_explosion", 0);
		ship.AddComponent<Asteroids>().asteroid = Prefab("asteroid", 0.5f);
		// The order matters: the tests take index 0 as a life, 1 as boost and 2 as shield.
		ship.AddComponent<Items>().items = new[] { Prefab("viada", 0.5f), Prefab("boost", 0.5f), Prefab("shield", 0.5f) };
		ship.AddComponent<AdsManager>();
	}

	static public void ScoreboardScene () {
		new GameObject("Form Panel");
		new GameObject("Player Name Field").AddComponent<Text>();
		new GameObject("Score Text").AddComponent<GUIText>();
		new GameObject("Best Score Text").AddComponent<GUIText>();
		new GameObject("Scoreboard").AddComponent<Scoreboard>();
	}

	static Text Label (string text) {
		// The object is named after its starting text.
		Text label = new GameObject(text).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static GameObject Prefab (string tag, float radius) {
		GameObject prefab = new GameObject(tag) { tag = tag, radius = radius };
		prefab.SetActive(false);
		return prefab;
	}
}
