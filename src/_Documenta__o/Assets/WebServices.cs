/*
 * Holds the web service address, path and token that the other scripts use, along with static
 * helpers. SendPlayerData makes sure a player code is stored, creating one with GenerateHash on
 * first use, then posts it with the stored best score and logs the JSON reply.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Security.Cryptography;
using SimpleJSON;

public enum jsonType { _object, _array, _undefined, _null, _number, _string, _boolean }
	
public class WebServices : MonoBehaviour {
	static public string serviceUrl = "http://selvera.com";
	static public string serviceSuffix = "/orbit-rush/ws";
	static public string token = "YOUR_SERVICE_TOKEN";
	
	/// <summary>
	/// The alphabet for player codes; its length is the modulus used in GenerateHash.
	/// </summary>
	static private string characters = "0123456789abcdefghijklmnopqrstuvwxABCDEFGHIJKLMNOPQRSTUVWXYZ";
	
	// Start is called before the first frame update
	new public void Start () {
		
	}
	
	/* Atualiza a Pontuação na Plataforma */
	static public IEnumerator SendPlayerData () {
		// The player code is created once and kept in PlayerPrefs, so the same device keeps the
		// same code.
		if(!String.IsNullOrEmpty(PlayerPrefs.GetString("playerCode"))){
			SendPlayerData(); 
		} else {
			string code = GenerateHash();
			PlayerPrefs.SetString("playerCode", code);
			SendPlayerData(); 
		}
		string url = serviceUrl + serviceSuffix + "/UpdateScore";
		WWWForm wwwform = new WWWForm ();
		wwwform.AddField ("token", token);
		wwwform.AddField ("player_code", PlayerPrefs.GetString("playerCode"));
		wwwform.AddField ("best_score", PlayerPrefs.GetInt("bestScoreNew"));
		
		WWW www = new WWW (url, wwwform);
		
		yield return www;

		JSONNode responseJSON = JSON.Parse(www.text);
		Debug.Log(responseJSON);
		Debug.Log(responseJSON["status"]["code"]);
		Debug.Log(responseJSON["status"]["status"]);				
	}
	
	/* Gera um Hash de 40 caracteres */
	static public string GenerateHash(){
		string str = string.Empty;
		
		using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
		{
			byte[] buffer = new byte[4];
			for (int i = 0; i < 40; i++)
			{
				rng.GetBytes(buffer);
				// Each of the 40 characters comes from a fresh random unsigned 32-bit value, taken
				// modulo the alphabet length to give an index into the alphabet.
				int rnd = (int)(BitConverter.ToUInt32(buffer, 0) % characters.Length);
				str = str + characters[rnd];
			}
		}
		
		return str;
	}
}
