using UnityEngine;

public class Start : MonoBehaviour {
	
	// Update is called once per frame
	public void Update () {
		
	}
	
	/// <summary>
	/// The start screen reaches play through LoadingScene.
	/// </summary>
	public void StartGame(){
		Application.LoadLevel("LoadingScene");
	}
	// Score Board
	public void ScoreBoard () {
		Application.LoadLevel("ScoreboardScene");
	}
}
