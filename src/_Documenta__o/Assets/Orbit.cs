/*
 * Moves the player's ship around a central object and runs the main game loop: scoring, lives,
 * pickups, difficulty, game over and pause. Each fixed step while the run flag is 1, it updates
 * the pickup timers, works out this step's points, adds them to the score, then turns and eases
 * the ship toward the orbit radius set by input. Collisions end the run, take or add lives, or
 * start the timed boost and shield. GameOver clears the run flags that the asteroid and item
 * spawners read, saves counters and the best score in PlayerPrefs, and may show an ad.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


[RequireComponent(typeof(Asteroids))]
public class Orbit: MonoBehaviour {

	/// <summary>
	/// Static, so it outlives a scene reload; that is why Start sets it back to 6 before each run.
	/// </summary>
	static public float orbitRadius = 6.0f;
	
	public Transform objectToOrbit;
	public Vector3 orbitAxis = Vector3.up;
	public float orbitRadiusCorrectionSpeed = 0.5f;
	/// <summary>
	/// Degrees per second passed to RotateAround; input lowers or raises it on every fixed step.
	/// </summary>
	public float orbitRoationSpeed = 30.0f;
	public float orbitAlignToDirectionSpeed = 0.5f;
	private Vector3 orbitDesiredPosition;
	private Vector3 previousPosition;
	private Vector3 relativePos;
	private Quaternion rotation;
	
	private Transform thisTransform;

	/// <summary>
	/// The check runs before 0.15 is added, so a radius of exactly 8 can still grow to about 8.15.
	/// </summary>
	static public int orbitLimit = 8;

	/* Variáveis do score */
	public Text lifeText;
	public Text scoreText;
	public Text levelText;
	public Text currentScore;
	public Text bestScore;
	public Text tapAnywhere;
	public RectTransform gameOverPanel;
	private int run;
	private int life;
	private int score;
	/// <summary>
	/// Static and read by other scripts; Start resets it because PlayAgain reloads the scene
	/// without clearing statics.
	/// </summary>
	static public int difficult;
	/// <summary>
	/// Cycles 0, 1, 2 so that only every third fixed step earns the one-point drip.
	/// </summary>
	private int scoreDelay;
	private int thisScore;
	private int difficultTicks;

	private bool hasShield;
	private bool hasBoost;
	public int limitShield;
	public int limitBoost;

	public GameObject shipShield;
	public GameObject asteroidExplosion;
	public GameObject shipExplosion;
	private int countShield;
	private int countBoost;
	private string bonusLap;
	private bool enableTap = true;/*telinha inicial que nao pode iniciar o jogo ao toque*/
	private AdsManager csScript;

	/* Música */
	public bool playMusic;

	/* Pausa do jogo */
	private bool pauseGame;
	public bool showAds = true;
	public GameObject resumeBtn;
	public GameObject pauseBtn;
	
	//------------------------- FUNÇÕES ------------------------
	new public void Start(){
		life = 3;
		hasShield = false;
		hasBoost = false;
		// These overwrite any Inspector values: the boost lasts 400 fixed steps and the shield
		// 600.
		limitBoost = 400;
		limitShield = 600;
		
		// Inicializa
		thisTransform = GetComponent<Transform>();
		run = 1;
		score = 0;

		difficult = 1;
		// The clock is a coroutine, so it keeps ticking while this object lives and stops raising
		// the level once run is 0.
		StartCoroutine(StartDifficultClock());
		gameOverPanel.gameObject.SetActive(false);

		// Música oficial do jogo
		PlaySound("Main Song");
		bonusLap = string.Empty;
		scoreDelay = 0;
		
		// Contador dos itens coletá
		countShield = limitShield;
		resumeBtn.SetActive(false);
		csScript = (AdsManager) GetComponent("AdsManager");


		// Reset for the same reason as the difficulty: a replay reloads the scene but keeps static
		// values.
		orbitRadius = 6f;

		ResponsiveFonts();
	}

	new public void FixedUpdate(){
		if(run == 1){
			UpdateItems();

			StartCoroutine(RemoveExplosions());
			// A thin strip where x is between 0 and 0.3 on the positive-y side counts as finishing
			// a lap.
			if(thisTransform.position.x <= 0.3f && thisTransform.position.x >= 0 && thisTransform.position.y > 0){
				PlaySound("Lap Completed");
				// bonusLap stays non-empty for two seconds after a bonus, so the next steps inside
				// the strip fall back to the drip score instead of paying again.
				if(bonusLap == string.Empty){
					// At level 2 this gives 150; with the boost on, UpdateScore adds 450.
					thisScore = 75 * difficult;
					StartCoroutine(SetBonusLap());
				}
				else {
					if(scoreDelay == 2){
						thisScore = 1;
						scoreDelay = 0;
					} else {
						thisScore = 0;
						scoreDelay ++;
					}
				}
			}else{
				
				// Outside the strip the ship earns 1 point every third step: delay 0 gives 0
				// points, 1 gives 0, 2 gives 1 and resets to 0.
				if(scoreDelay == 2){
					thisScore = 1;
					scoreDelay = 0;
				} else {
					thisScore = 0;
					scoreDelay ++;
				}
			}

			UpdateScore();
			
			/* Para que o usuário possa clicar em qualquer botão da tela e não apenas o arrastar (revert) */
			if ((Input.GetKey("space") || Input.touchCount > 0) && enableTap == true)
			{
				// Holding space or touching widens the orbit and slows the spin; releasing shrinks
				// it and speeds it up, with no lower limit on either value.
				if(orbitRadius <= orbitLimit){
					orbitRadius += 0.15f;
					orbitRoationSpeed -= 0.9f;
				}
			}
			else
			{
				orbitRadius -= 0.05f;
				orbitRoationSpeed += 0.3f;
			}
				
			// The negative angle makes the ship orbit the other way round the axis.
			thisTransform.RotateAround(objectToOrbit.position, orbitAxis, orbitRoationSpeed * Time.deltaTime * -1);
			// Projects the ship onto a circle of the wanted radius around the centre, and Slerp
			// eases it there, so radius changes blend in over several steps.
			orbitDesiredPosition = (thisTransform.position - objectToOrbit.position).normalized * orbitRadius + objectToOrbit.position;
			thisTransform.position = Vector3.Slerp(thisTransform.position, orbitDesiredPosition, Time.deltaTime * orbitRadiusCorrectionSpeed);
		}
	}

	new public void OnCollisionEnter(Collision col) {
		if(col.gameObject.tag == "planet") {
			GameOver();
		} else if(col.gameObject.tag == "asteroid") {
			Instantiate(asteroidExplosion, col.transform.position, col.transform.rotation);
			Destroy(col.gameObject);
			
			// While shielded the asteroid is still destroyed, but no life is lost.
			if(hasShield == true){
				PlaySound("Shield Hit Asteroid");
			} else {
				PlaySound("Asteroid Explosion");

				life -= 1;
				lifeText.text = "Life: " + life;
				if(life == 0){
					GameOver();
				}
			}
		} else if(col.gameObject.tag == "viada") {
			Destroy(col.gameObject);
			PlaySound("Life Hit");

			life += 1;
			lifeText.text = "Life: " + life;

		} else if(col.gameObject.tag == "boost") {
			hasBoost = true;
			PlaySound("Boost Hit");
			// Setting the counter to 0 restarts the boost for its full limitBoost steps, even if a
			// boost was already running.
			countBoost = 0;
			Destroy(col.gameObject);
		} else if(col.gameObject.tag == "shield") {
			hasShield  = true;
			PlaySound("Shield Hit");
			shipShield.active = true;
			countShield = 0;
			Destroy(col.gameObject);
		}
	}
	
	// Start da fase
	public void PlayAgain(){
		Application.LoadLevel(Application.loadedLevel);
	}
	
	// Funções para carregar as telas do jogo
	public void ScoreBoard(){
		Application.LoadLevel("ScoreboardScene");
	}

	/* Bonus de Volta */
	public IEnumerator SetBonusLap() {
		// This runs before UpdateScore triples thisScore, so a boosted lap shows the base bonus
		// ("+150") followed by " x3".
		bonusLap = " +" + thisScore.ToString();
		yield return new WaitForSeconds(2);
		bonusLap = string.Empty;
	}
	
	/* Placar do Score */
	public void UpdateScore () {
		// Applies to every point source, the drip included, for as long as the boost counter is
		// below its limit.
		if(hasBoost == true){
			thisScore *= 3;
		}

		score = score + thisScore;
		scoreText.text = "Score: " + score.ToString() + bonusLap;
		if(hasBoost == true){
			scoreText.text += " x3";
		}
	}
		
	/* Timer de dificuldade */
	public IEnumerator StartDifficultClock () {
		difficultTicks = 0;
		// After 49 ten-second ticks the clock ends, so the level goes no higher than 50;
		// WaitForSeconds follows Time.timeScale, so a pause also pauses the clock.
		while(difficultTicks < 49) {
			yield return new WaitForSeconds(10);
			if(run == 1){
				difficult++;
				levelText.text = "Level: " + difficult;
			}
			difficultTicks++;
		}
	}
		
	/* Reseta Preset */
	public void ResetPresets(){
		Application.LoadLevel(Application.loadedLevel);
	}
		
	/* Função de Game Over */
	public void GameOver () {
		run = 0;
		Items.run = false;
		Asteroids.run = false;
		
		/* Coloca o placar dupla do game over em Load Screen CountGameOver */
		int countGameOver = PlayerPrefs.GetInt("countGameOver");
		countGameOver ++;
		PlayerPrefs.SetInt("countGameOver", countGameOver);
		
		// From the third game over on, an ad always shows on the eighth; on other counts
		// Random.Range(1, 5) returns an integer from 1 to 4, so there is a one-in-four chance.
		if(showAds == true && countGameOver >= 3){
			if(countGameOver == 8){
				StartCoroutine(AdsManager.ShowAdsWhenReady());
				PlayerPrefs.SetInt("countGameOver", 0);
			} else if(Random.Range(1, 5) == 1){
				StartCoroutine(AdsManager.ShowAdsWhenReady());
				PlayerPrefs.SetInt("countGameOver", 0);
			}
		}

		gameOverPanel.gameObject.SetActive(true);
		currentScore.text = "Current Score: " + score.ToString();
			
		// The score is sent to the web service only when it beats the stored best.
		if(PlayerPrefs.GetInt("bestScoreNew") < score){
			PlayerPrefs.SetInt("bestScoreNew", score);
			StartCoroutine(WebServices.SendPlayerData());
		}

		bestScore.text = "Best Score: " + PlayerPrefs.GetInt("bestScoreNew").ToString();
			
		/* Para a música quando der game over */
		GameObject musicObj = GameObject.Find("Main Song");
		musicObj.GetComponent<AudioSource>().Stop();
			
		/* Sound Control Over */
		PlaySound("Ship Explosion");
	}
	
	/* Atualiza Itens Shield e Boost*/
	public void UpdateItems () {
		// Start sets countShield to limitShield, so no shield is active at first; during the last
		// 80 steps of a shield it blinks, toggling on every fourth step.
		if(countShield >= limitShield){
			hasShield = false;
			shipShield.active = false;
		} else {
			if((limitShield - countShield) <= 80 && (limitShield - countShield) % 4 == 0){
				shipShield.active = !shipShield.active;
			}
			countShield ++;
		}
		if(countBoost >= limitBoost){
			hasBoost = false;
		} else {
			countBoost ++;
		}
	}
	
	/// <summary>
	/// A new coroutine starts on every fixed step; it takes the explosions present now and destroys
	/// them one second later.
	/// </summary>
	public IEnumerator RemoveExplosions () {
		GameObject[] explosions;
		explosions = GameObject.FindGameObjectsWithTag("asteroid_explosion");
		yield return new WaitForSeconds(1);
		
		for (int i = 0, j = explosions.Length; i < j; i++){
			Destroy(explosions[i].gameObject);
		}
	}
		
	/* Toggle de aceitar sons */
	public void ToggleSound(){
		if(playMusic == true){
			playMusic = false;
			GameObject musicObj = GameObject.Find("Main Song");
			musicObj.GetComponent<AudioSource>().Pause();
		} else {
			playMusic = true;
			GameObject musicObj = GameObject.Find("Main Song");
			musicObj.GetComponent<AudioSource>().UnPause();
		}
	}
	
	
	/* Toca o audio */
	public void PlaySound(string soundItem) {
		// Sounds are found by scene object name, so each name passed in must match a GameObject
		// with an AudioSource.
		if(playMusic == true){
			GameObject musicObj = GameObject.Find(soundItem);
			musicObj.GetComponent<AudioSource>().Play();
		}
	}
		
	/* ResponsiveFonts */
	public void ResponsiveFonts () {
		int _deviceWidth = Screen.width;
		int _deviceHeight = Screen.height;

		Debug.Log(_deviceWidth);
		Debug.Log(_deviceHeight);

		// A 1080-pixel-high screen gives 99.7, which the casts cut to a 99 maximum size.
		float _fontSize = _deviceHeight / 10.83f;
	
		lifeText.resizeTextMaxSize = (int)_fontSize;
		scoreText.resizeTextMaxSize = (int)_fontSize;
		levelText.resizeTextMaxSize = (int)_fontSize;
		bestScore.resizeTextMaxSize = (int)_fontSize;
		currentScore.resizeTextMaxSize = (int)_fontSize;
	}
		
	/* Toda a Lógica de Pausar o jogo */
	public void PauseGame () {
		GameObject musicObj = GameObject.Find("Main Song");
		// Only the exact values 1 and 0 are toggled; any other time scale leaves the pause state
		// as it is.
		if((Time.timeScale == 1.0f)){
			
			Time.timeScale = 0;
			pauseBtn.SetActive(false);
			resumeBtn.SetActive(true);
			musicObj.GetComponent<AudioSource>().Pause();
		} else if(Time.timeScale == 0) {
			Time.timeScale = 1.0f;
			pauseBtn.SetActive(true);
			resumeBtn.SetActive(false);
			musicObj.GetComponent<AudioSource>().UnPause();
		}
	}
}
