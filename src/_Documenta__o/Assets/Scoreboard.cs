/*
 * Shows the online scoreboard scene: it asks for a player name on first use, then fetches and
 * prints two lists from the web service. RegisterPlayerName posts the name and, if the service
 * answers with status code 200, stores it and calls GetScoreboard. GetScoreboard sends two
 * requests with the same form: one for the overall ranking and one for the rows around the player.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class Scoreboard : MonoBehaviour {
	new public void Start() {
		// An empty stored name leaves the form panel visible so the player can register.
		if(PlayerPrefs.GetString("player_name") != string.Empty){
			GameObject formPanel = GameObject.Find("Form Panel");
			formPanel.SetActive(false);
			StartCoroutine(GetScoreboard());
		}
		
		// Responsive Fonts
		ResponsiveFonts();
	}
	
	public void PlayAgain(){
		Application.LoadLevel("StartScreen");
	}
	
	public void RegisterPlayerName(){
		string url = WebServices.serviceUrl + WebServices.serviceSuffix + "/RegisterPlayerName";
		WWWForm wwwform = new WWWForm ();
		// Reads the text from the first Text component under the input field object.
		string player_name = GameObject.Find("Player Name Field").GetComponentInChildren( typeof(UnityEngine.UI.Text) ).GetComponent<UnityEngine.UI.Text>().text;
		wwwform.AddField ("token", WebServices.token);
		wwwform.AddField ("player_code", PlayerPrefs.GetString("playerCode"));
		wwwform.AddField ("player_name", player_name);
		WWW www = new WWW (url, wwwform);
		
		StartCoroutine(Wait());
		
		/* Espera a resposta sem travar o jogo */
		IEnumerator Wait(){
			yield return www;
			JSONNode responseJSON = JSON.Parse(www.text);
			// On any other status code nothing changes and the form stays open for another try.
			if(responseJSON["status"]["code"].AsInt == 200){
				PlayerPrefs.SetString("player_name", player_name);
				GameObject formPanel = GameObject.Find("Form Panel");
				formPanel.SetActive(false);
				StartCoroutine(GetScoreboard());
			} else {
				
			}
		}
	}
	
	public IEnumerator GetScoreboard () {
		string outputText = string.Empty;
		string url = WebServices.serviceUrl + WebServices.serviceSuffix + "/GetScoreboard";
		WWWForm wwwform = new WWWForm ();
		wwwform.AddField ("token", WebServices.token);
		wwwform.AddField ("player_code", PlayerPrefs.GetString("playerCode"));
		WWW www = new WWW (url, wwwform);
		
		yield return www;
		
		JSONNode scores = JSON.Parse(www.text);

		// Imprime o placar geral
		for (int i = 0, j = scores["extra"]["length"].AsInt; i < j; i++){
			outputText += (i + 1) + ": " + (string)scores["items"][i]["player_name"] + " - " + (string)scores["items"][i]["best_score"] + "\n";
		}
		GameObject scoreText = GameObject.Find("Score Text");
		scoreText.GetComponent<GUIText>().text = outputText;
		//-----------------------------------------------------------------------
		
		outputText = string.Empty;
		url = WebServices.serviceUrl + WebServices.serviceSuffix + "/GetPlayerPosition";    
		// The same form, with its token and player code, is sent again to the second endpoint.
		www = new WWW (url, wwwform);
		
		yield return www;

		scores = JSON.Parse(www.text);
		
		// Imprime a posição do jogador no placar geral
		string you = "";
		for (int i = 0; i < 9; i++){
			// The row whose position equals the player's is shown in brackets, so position 12
			// prints as "[12]".
			if(scores["items"][i]["position"].AsInt == scores["extra"]["player_position"].AsInt){
				you = "[" + (string)scores["items"][i]["position"] + "]";
			} else {
				you = scores["items"][i]["position"];
			}
			outputText += you + ": " + (string)scores["items"][i]["player_name"] + " - " + (string)scores["items"][i]["best_score"] + "\n";
		}
		GameObject bestScore = GameObject.Find("Best Score Text");
		bestScore.GetComponent<GUIText>().text = outputText;
		//----------------------------------------------------------------------
	}
	
	/* ResponsiveFonts */
	public void ResponsiveFonts () {
		int _deviceWidth = Screen.width;
		int _deviceHeight = Screen.height;
		
		Debug.Log(_deviceWidth);
		Debug.Log(_deviceHeight);
		
		// Integer division: a height of 1080 gives size 72.
		int _fontSize = _deviceHeight / 15;
		
		GameObject bestScore = GameObject.Find("Best Score Text");
		bestScore.GetComponent<GUIText>().fontSize = _fontSize;
		
		GameObject scoreText = GameObject.Find("Score Text");
		scoreText.GetComponent<GUIText>().fontSize = _fontSize;
	}
}
