/*
 * Drives the game through the example host, using xUnit tests. Each test loads scenes with
 * Application.LoadLevel, advances time with Program.Run and checks texts, sound flags, PlayerPrefs
 * and found objects. The constructor resets time scale, screen height and input before each test.
 * PlayerPrefs, Time.time, Advertisement.shown and the loopback server's players are static and
 * carry over from test to test, so each test sets the prefs it reads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Setup builds the score server only on its first call, so calling it for every test is
	/// harmless; the pause test leaves timeScale at 0, which would freeze later tests without this
	/// reset.
	/// </summary>
	public GameTests () {
		Program.Setup();
		Time.timeScale = 1;
		Screen.height = 600;
		Input.keys.Clear();
		Input.touchCount = 0;
	}

	/* The game scene after its first frame, spawners stopped */
	static Orbit Game () {
		// The first frame runs Start on every script, which sets Asteroids.run and Items.run to
		// true and starts their spawn loops.
		Application.LoadLevel("LoadingScene");
		Program.Run(1);
		// With run false, each spawn loop makes nothing at its next resume and then ends, so no
		// random asteroid or item can hit the ship.
		Asteroids.run = Items.run = false;
		return Ship();
	}

	static Orbit Ship () => GameObject.Find("Ship").GetComponent<Orbit>();
	/// <summary>
	/// Takes the number after "Score: ", so "Score: 76 +75" gives 76.
	/// </summary>
	static int Score (Orbit orbit) => int.Parse(orbit.scoreText.text.Split(' ')[1]);
	static bool Playing (string sound) => GameObject.Find(sound).GetComponent<AudioSource>().isPlaying;
	static string Text (string name) => GameObject.Find(name).GetComponent<GUIText>().text;
	/// <summary>
	/// Sums over the tags; the inactive prefabs are never counted.
	/// </summary>
	static int Count (params string[] tags) => tags.Sum(tag => GameObject.FindGameObjectsWithTag(tag).Length);

	static void Hit (GameObject prefab, Orbit orbit) {
		// The copy sits at the ship's position, distance 0, so the next frame's collision pass
		// calls the ship's OnCollisionEnter.
		GameObject.Instantiate(prefab, orbit.transform.position, Quaternion.identity);
		Program.Run(1);
	}

	static void Crash (Orbit orbit) {
		// One unit from the planet's centre is well inside 3 + 0.5, so the ship touches the planet
		// in the next frame.
		orbit.transform.position = Vector3.up;
		Program.Run(1);
	}

	static void Register (string name) {
		Program.Run(1);
		// Cleared so that every registration starts without a stored name.
		PlayerPrefs.SetString("player_name", "");
		Application.LoadLevel("ScoreboardScene");
		Program.Run(1);
		GameObject.Find("Player Name Field").GetComponent<UnityEngine.UI.Text>().text = name;
		GameObject.Find("Scoreboard").GetComponent<Scoreboard>().RegisterPlayerName();
		Assert.NotNull(GameObject.Find("Form Panel"));
		Program.Run(3);
	}

	[Fact]
	public void StartScreenButtonsLoadTheirScenes () {
		Application.LoadLevel("StartScreen");
		GameObject.Find("Start").GetComponent<Start>().StartGame();
		Assert.True(Application.loadedLevelName == "LoadingScene" && Ship() != null);
		Application.LoadLevel("StartScreen");
		GameObject.Find("Start").GetComponent<Start>().ScoreBoard();
		Assert.Equal("ScoreboardScene", Application.loadedLevelName);
	}

	[Fact]
	public void HoldingWidensAndSlowsTheOrbitAndLettingGoFallsIntoThePlanet () {
		Orbit orbit = Game();
		// A touch counts as holding, like the space key.
		Input.touchCount = 1;
		Program.Run(5);
		Assert.Equal(6.7f, Orbit.orbitRadius, 3);
		Input.touchCount = 0;
		Input.keys.Add("space");
		Program.Run(30);
		float speed = orbit.orbitRoationSpeed;
		Assert.True(Orbit.orbitRadius < 8.1f && speed < 30 && orbit.transform.position.magnitude > 6.5f && orbit.transform.position.x > 0);
		Input.keys.Clear();
		Program.Run(10);
		Assert.Equal(7.55f, Orbit.orbitRadius, 3);
		Assert.Equal(speed + 3, orbit.orbitRoationSpeed, 3);
		// Bounded at 1000 frames so that a ship that never falls fails the test instead of looping
		// forever.
		for (int i = 0; i < 1000 && !orbit.gameOverPanel.gameObject.active; i++) Program.Run(1);
		Assert.True(orbit.gameOverPanel.gameObject.active && orbit.transform.position.magnitude < 3.5f);
	}

	[Fact]
	public void ScoreGivesAPointEveryThirdFrameALapBonusAndTripleWithBoost () {
		Orbit orbit = Game();
		Assert.Equal("Score: 75 +75", orbit.scoreText.text);
		Input.keys.Add("space");
		Program.Run(3);
		Assert.Equal("Score: 76 +75", orbit.scoreText.text);
		Program.Run(100);
		Hit(orbit.GetComponent<Items>().items[1], orbit);
		int score = Score(orbit);
		Program.Run(3);
		Assert.Equal("Score: " + (score + 3) + " x3", orbit.scoreText.text);
		Program.Run(400);
		// At the first frame the lap bonus was +75; with Orbit.difficult at 2 and the ship put at
		// (0, 8, 0) it shows +150.
		Orbit.difficult = 2;
		orbit.transform.position = new Vector3(0, 8, 0);
		score = Score(orbit);
		Program.Run(1);
		Assert.Equal("Score: " + (score + 150) + " +150", orbit.scoreText.text);
	}

	[Fact]
	public void LevelRisesEveryTenSecondsWhileTheGameRuns () {
		Orbit orbit = Game();
		Input.keys.Add("space");
		// 490 frames of 0.02 s are 9.8 s, still level 1; 20 more bring 10.2 s and level 2.
		Program.Run(490);
		Assert.Equal("Level: 1", orbit.levelText.text);
		Program.Run(20);
		Assert.Equal("Level: 2", orbit.levelText.text);
		Crash(orbit);
		// 600 frames are 12 s after the crash, more than one level's length, and the level stays
		// at 2.
		Program.Run(600);
		Assert.Equal("Level: 2", orbit.levelText.text);
	}

	[Fact]
	public void AsteroidsTakeALifeUnlessShieldedAndItemsGiveLifeAndShield () {
		Orbit orbit = Game();
		GameObject asteroid = orbit.GetComponent<Asteroids>().asteroid;
		GameObject[] items = orbit.GetComponent<Items>().items;
		Input.keys.Add("space");
		Hit(asteroid, orbit);
		Assert.True(orbit.lifeText.text == "Life: 2" && Playing("Asteroid Explosion") && Count("asteroid") == 0 && Count("asteroid_explosion") == 1);
		// 55 frames are 1.1 s, after which the explosion copy is gone.
		Program.Run(55);
		Assert.Equal(0, Count("asteroid_explosion"));
		Hit(items[0], orbit);
		Assert.Equal("Life: 3", orbit.lifeText.text);
		Hit(items[2], orbit);
		Hit(asteroid, orbit);
		Assert.True(orbit.lifeText.text == "Life: 3" && Playing("Shield Hit Asteroid"));
		// Samples the shield after each run of frames in turn, at 519, 520, 524 and 604 frames
		// after the shield was picked up.
		Assert.Equal(new[] { true, false, true, false }, new[] { 519, 1, 4, 80 }.Select(frames => { Program.Run(frames); return orbit.shipShield.active; }));
		for (int i = 0; i < 3; i++) {
			Assert.False(orbit.gameOverPanel.gameObject.active);
			Hit(asteroid, orbit);
		}
		Assert.True(orbit.lifeText.text == "Life: 0" && orbit.gameOverPanel.gameObject.active);
	}

	[Fact]
	public void AsteroidsAndItemsAppearInTheOrbitBandUntilGameOver () {
		Application.LoadLevel("LoadingScene");
		// With radius 0 the ship leaves the collision list, so it survives the 1000 frames, 20 s,
		// while things spawn around it.
		Ship().gameObject.radius = 0;
		Input.keys.Add("space");
		Program.Run(1000);
		GameObject[] asteroids = GameObject.FindGameObjectsWithTag("asteroid");
		int items = Count("viada", "boost", "shield");
		Assert.True(asteroids.Length > 0 && items > 0);
		// Spawn points lie around the planet at the origin, at least the planet's radius 3 away.
		Assert.All(asteroids, a => Assert.InRange(a.transform.position.magnitude, 3f, 8f));
		Ship().GameOver();
		Program.Run(1000);
		// After game over the spawners add nothing, and what is already there stays.
		Assert.True(Count("asteroid") == asteroids.Length && Count("viada", "boost", "shield") == items);
	}

	[Fact]
	public void GameOverShowsTheScoresKeepsTheBestStopsTheMusicAndShowsAnAd () {
		// The stored best of 1000 beats the round's 75, so it stays as the best shown.
		PlayerPrefs.SetInt("bestScoreNew", 1000);
		PlayerPrefs.SetInt("countGameOver", 0);
		int ads = Advertisement.shown;
		Orbit orbit = Game();
		Assert.True(Playing("Main Song"));
		Crash(orbit);
		Assert.True(orbit.gameOverPanel.gameObject.active && !Playing("Main Song") && Playing("Ship Explosion"));
		Assert.Equal("Current Score: 75 Best Score: 1000", orbit.currentScore.text + " " + orbit.bestScore.text);
		Crash(Game());
		// Two game overs from 0 bring the counter to 2, with no ad.
		Assert.True(PlayerPrefs.GetInt("countGameOver") == 2 && Advertisement.shown == ads);
		// From 7 the next game over shows one ad and sets the counter back to 0; a best of 10
		// gives way to 75.
		PlayerPrefs.SetInt("countGameOver", 7);
		PlayerPrefs.SetInt("bestScoreNew", 10);
		orbit = Game();
		Crash(orbit);
		Assert.Equal("Best Score: 75", orbit.bestScore.text);
		Assert.True(Advertisement.shown == ads + 1 && PlayerPrefs.GetInt("countGameOver") == 0);
	}

	[Fact]
	public void PauseSoundPlayAgainAndScoreboardButtons () {
		Orbit orbit = Game();
		orbit.PauseGame();
		float time = Time.time;
		Program.Run(10);
		// With the game paused, ten frames leave Time.time unchanged, since each frame adds
		// deltaTime times a time scale of 0.
		Assert.True(orbit.resumeBtn.active && !orbit.pauseBtn.active && !Playing("Main Song") && time == Time.time);
		orbit.PauseGame();
		Assert.True(!orbit.resumeBtn.active && orbit.pauseBtn.active && Playing("Main Song"));
		orbit.ToggleSound();
		Hit(orbit.GetComponent<Items>().items[0], orbit);
		Assert.True(!Playing("Main Song") && !Playing("Life Hit") && orbit.lifeText.text == "Life: 4" && time < Time.time);
		orbit.ToggleSound();
		Assert.True(Playing("Main Song"));
		orbit.PlayAgain();
		Assert.NotSame(orbit, orbit = Ship());
		orbit.ResetPresets();
		Assert.NotSame(orbit, Ship());
		orbit.ScoreBoard();
		Assert.Equal("ScoreboardScene", Application.loadedLevelName);
	}

	[Fact]
	public void FontsFollowTheScreenHeight () {
		Screen.height = 1083;
		Assert.Equal(100, Game().bestScore.resizeTextMaxSize);
		Application.LoadLevel("ScoreboardScene");
		Program.Run(1);
		Assert.Equal(72, GameObject.Find("Best Score Text").GetComponent<GUIText>().fontSize);
	}

	[Fact]
	public void ABeatenBestScoreIsSentUnderOnePlayerCode () {
		PlayerPrefs.SetString("playerCode", "");
		PlayerPrefs.SetInt("bestScoreNew", 0);
		Crash(Game());
		string code = PlayerPrefs.GetString("playerCode");
		// A first beaten best creates a 40-character player code.
		Assert.Matches("^[0-9a-xA-Z]{40}$", code);
		PlayerPrefs.SetInt("bestScoreNew", 74);
		// 75 beats the stored 74, so the score is sent again under the same code.
		Crash(Game());
		Assert.Equal(code, PlayerPrefs.GetString("playerCode"));
		Register("Ann");
		Assert.Contains("Ann - 75\n", Text("Score Text"));
	}

	[Fact]
	public void TheScoreboardListsTheBestFirstAndBracketsThePlayer () {
		// Each player code also serves as the name; Engine.Step runs SendPlayerData to its first
		// yield, and later frames carry it on.
		foreach ((string code, int best) in new[] { ("Zoe", 5000), ("Max", 6000) }) {
			PlayerPrefs.SetString("playerCode", code);
			PlayerPrefs.SetInt("bestScoreNew", best);
			Engine.Step(WebServices.SendPlayerData());
			Register(code);
		}
		Assert.Null(GameObject.Find("Form Panel"));
		Assert.StartsWith("1: Max - 6000\n2: Zoe - 5000\n", Text("Score Text"));
		Assert.StartsWith("[1]: Max - 6000\n2: Zoe - 5000\n", Text("Best Score Text"));
		// The "around you" list holds nine players, so nine line breaks.
		Assert.Equal(9, Text("Best Score Text").Count(c => c == '\n'));
		PlayerPrefs.SetString("playerCode", "Zoe");
		Application.LoadLevel("ScoreboardScene");
		Program.Run(3);
		Assert.Null(GameObject.Find("Form Panel"));
		Assert.StartsWith("1: Max - 6000\n[2]: Zoe - 5000\n", Text("Best Score Text"));
	}

	[Fact]
	public void AnEmptyNameIsRefused () {
		// The server answers an empty name with code 400, so the form stays and no name is stored.
		Register("");
		Assert.NotNull(GameObject.Find("Form Panel"));
		Assert.Equal("", PlayerPrefs.GetString("player_name"));
	}
}
