using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : System.IDisposable
{
	/// <summary>
	/// On the 960 by 640 screen these are the points Program touches: three quarters and one
	/// quarter of the width, at half the height.
	/// </summary>
	static readonly Vector2 Right = new Vector2(720, 320), Left = new Vector2(240, 320);
	readonly StringWriter speaker = new StringWriter();
	GameScene game;
	
	public GameTests()
	{
		// A new temporary file per test keeps saved scores and toggles from leaking between tests.
		// Reset comes after it, so the prefs are read from this file.
		Host.prefsFile = Path.GetTempFileName();
		Host.Reset();
		// A fixed seed makes wave lengths and spawn choices repeat from run to run.
		UnityEngine.Random.seed = 7;
		System.Console.SetOut(speaker);
	}
	
	public void Dispose()
	{
		File.Delete(Host.prefsFile);
	}
	
	// The gameplay scene, counted down and running, with the start enemies taken out.
	void Running()
	{
		game = GameScene.Build();
		// By 4.2 s the countdown is over and the state is GameRunning, as CountdownThenRun checks.
		Host.Run(4.2f);
		// The start enemies are removed so they cannot reach the player and end the run.
		foreach(GameObject enemy in game.main.startEnemies)
			Object.Destroy(enemy);
	}
	
	GameObject Spawn(GameObject prefab, float ahead)
	{
		// The copy lands on the player's x plus ahead, 1 unit up, and wakes at once through
		// Instantiate.
		return (GameObject)Object.Instantiate(prefab, game.player.transform.position + new Vector3(ahead, 1, 0), Quaternion.identity);
	}
	
	static GameObject[] Tagged(string tag)
	{
		return Host.scene.Where(go => go.tag == tag && go.active).ToArray();
	}
	
	string Heard()
	{
		string heard = speaker.ToString();
		// The buffer is cleared so the next call sees only new lines.
		speaker.GetStringBuilder().Clear();
		return heard;
	}
	
	[Fact]
	public void CountdownThenRun()
	{
		game = GameScene.Build();
		Host.Run(0.1f);
		Assert.Equal("3", game.score.counter.text);
		// At 3.2 s the counter reads "GO.." but the state is still GameReady.
		Host.Run(3.1f);
		Assert.Equal("GO..", game.score.counter.text);
		Assert.Equal(GameState.GameReady, game.score.gameState);
		Host.Run(1);
		Assert.False(game.score.counter.gameObject.active);
		Assert.Equal(GameState.GameRunning, game.score.gameState);
		Assert.Equal("run", game.player.character.animation.playing);
		Host.Run(1);
		// One second later the time reads 1.1 to 1.2, so running began 0.1 to 0.2 s before the
		// previous check.
		Assert.InRange(float.Parse(game.score.timeText.text), 1.1f, 1.2f);
	}
	
	[Fact]
	public void RigScrollsAndPlatformsMoveAhead()
	{
		Running();
		game.main.numPFGenerated = 10;
		float x = game.rig.position.x;
		Host.Run(3);
		// The rig moves 60 units in 3 s, that is 20 units per second.
		Assert.Equal(x + 60, game.rig.position.x, 1);
		EnvironmentDestroyer first = Host.scene.Select(go => go.GetComponent<EnvironmentDestroyer>()).First(d => d);
		// The first platform in scene order (from x 0) moves to slot 10, 10 × 51.6355 = 516.355,
		// and the count rises to 11.
		Assert.Equal(10 * 51.6355f, first.transform.position.x, 2);
		Assert.Equal(11, game.main.numPFGenerated);
		Assert.Equal(new[] { 0, 1, 2 }.Select(m => m == game.main.platformMode), first.pfMeshes.Select(m => m.active));
		Assert.Contains(Host.scene, go => go.transform.parent == null && go.transform.position.x > 10 * 51.6355f);
	}
	
	[Fact]
	public void SpawnsInWaves()
	{
		Running();
		var switches = new System.Collections.Generic.List<int>();
		// Each pass moves on one platform and spawns far ahead; the platform count is recorded
		// whenever waveSpawned changes.
		for(int i = 0; i < 120; i++)
		{
			int wave = game.main.waveSpawned;
			game.main.PlatformChange();
			game.main.SpawnObjectsInWorld(new Vector3(1000, 0, 0));
			if(game.main.waveSpawned != wave)
				switches.Add(game.main.numPFGenerated);
		}
		// The first wave ends at platform 25 to 33, each later one lasts 14 to 19 platforms.
		Assert.InRange(switches[0], 25, 33);
		Assert.True(switches.Count > 2);
		for(int i = 1; i < switches.Count; i++)
			Assert.InRange(switches[i] - switches[i - 1], 14, 19);
		foreach(string tag in new[] { "Coin", "Obstacle", "Trap", "Rock", "Enemy", "UFO" })
			Assert.NotEmpty(Tagged(tag));
		// With full ammo no gun pickup appears.
		Assert.DoesNotContain(Host.scene, go => go.name == "GunPickup");
	}
	
	[Fact]
	public void JumpOnTheRightHalf()
	{
		Running();
		Host.Step(null, Right);
		Assert.Equal("jump", game.player.character.animation.playing);
		Assert.Contains("sound: jump", Heard());
		Host.Run(1);
		// One second after the touch, the player is more than 20 units up.
		Assert.True(game.player.transform.position.y > 20);
		Host.Run(2.5f);
		Assert.Equal("fall", game.player.character.animation.playing);
		Host.Run(3);
		// The stub controller stops at y = 0, so the jump has ended.
		Assert.Equal(0, game.player.transform.position.y);
	}
	
	[Fact]
	public void ShootOnTheLeftHalf()
	{
		Running();
		Host.Step(null, Left);
		// One shot out of 15 leaves "14/15".
		Assert.Equal("14/15", game.score.numBulletsText.text);
		Assert.Contains("sound: shot", Heard());
		GameObject bullet = Tagged("Bullet").Single();
		float x = bullet.transform.position.x;
		Host.Run(1);
		// The bullet moves 40 units in 1 s.
		Assert.Equal(x + 40, bullet.transform.position.x, 1);
		Host.Run(0.6f);
		// By 1.6 s the bullet is destroyed; the implicit bool is false for destroyed objects.
		Assert.False(bullet);
		
		// A block 15 units ahead stops the next bullet and survives it.
		GameObject block = Spawn(game.main.obstacles[0], 15);
		Host.Step(null, Left);
		Host.Run(0.3f);
		Assert.Empty(Tagged("Bullet"));
		Assert.True(block);
		
		// With no ammo a touch fires nothing and plays the "counter" sound instead.
		game.score.Bullets = 0;
		Heard();
		Host.Step(null, Left);
		Assert.Empty(Tagged("Bullet"));
		Assert.Equal("0/15", game.score.numBulletsText.text);
		Assert.Contains("sound: counter", Heard());
	}
	
	[Fact]
	public void EnemiesWalkTakeHitsAndDie()
	{
		Running();
		GameObject enemy = Spawn(game.main.enemies[0], 50);
		Host.Step();
		float x = enemy.transform.position.x;
		Host.Run(0.5f);
		// The enemy walks 1 unit left in 0.5 s.
		Assert.Equal(x - 1, enemy.transform.position.x, 1);
		Assert.Equal("run", enemy.transform.GetChild(0).animation.playing);
		Assert.Contains("sound: Enemy sound", Heard());
		// Three shots, one frame apart, match the Enemy's 3 hits to die.
		for(int i = 0; i < 3; i++)
		{
			Host.Step(null, Left);
			Host.Step();
		}
		Host.Run(1);
		Assert.Equal("die", enemy.transform.GetChild(0).animation.playing);
		// A dead enemy loses its tag.
		Assert.Equal("Untagged", enemy.tag);
		Assert.Contains("sound: enemy death", Heard());
		Host.Run(2);
		Assert.False(enemy);
	}
	
	[Fact]
	public void RocksRollAndPassedObjectsGo()
	{
		Running();
		// With camSpeed 0 the rig stands still, so only the rock's own motion is measured.
		game.main.camSpeed = 0;
		GameObject rock = Spawn(game.main.rollingStone, 50);
		Host.Step();
		float x = rock.transform.position.x;
		Host.Run(0.5f);
		// 5 units in 0.5 s matches the rollingSpeed of 10 set in GameScene.
		Assert.Equal(x - 5, rock.transform.position.x, 1);
		Assert.True(rock.transform.GetChild(0).eulerAngles.x > 0);
		game.score.AlterGameState(GameState.GamePaused);
		x = rock.transform.position.x;
		Host.Run(0.5f);
		Assert.Equal(x, rock.transform.position.x);
		game.score.AlterGameState(GameState.GameRunning);
		
		GameObject coin = game.main.coinPoolParty[0];
		// A pooled coin 25 units behind the player is only deactivated, while a block there is
		// destroyed.
		coin.transform.position = game.player.transform.position + new Vector3(-25, 0, 0);
		coin.SetActiveRecursively(true);
		GameObject block = Spawn(game.main.obstacles[0], -25);
		Host.Step();
		Assert.False(coin.active);
		Assert.True(coin);
		Assert.False(block);
	}
	
	[Fact]
	public void CoinsAndGunPickups()
	{
		Running();
		GameObject coin = game.main.coinPoolParty[0];
		coin.transform.position = game.player.transform.position;
		coin.SetActiveRecursively(true);
		Host.Step();
		Assert.False(coin.active);
		Assert.Equal("1", game.score.numStarsText.text);
		Assert.Contains("sound: star", Heard());
		Assert.Contains(Host.scene, go => go.name == "CoinFX");
		
		// Picking up a gun takes the ammo from 2 to 10.
		game.score.Bullets = 2;
		GameObject pickup = Spawn(game.main.gunPickupPrefab, 0);
		Host.Step();
		Assert.Equal(10, game.score.Bullets);
		Assert.False(pickup);
		Assert.Contains("sound: gun pickup", Heard());
	}
	
	[Theory]
	[InlineData("Block")]
	[InlineData("TrapBase")]
	[InlineData("Rock")]
	[InlineData("Enemy")]
	[InlineData("UFO")]
	public void DeathOnAHit(string name)
	{
		Running();
		// The named template is picked from obstacles, enemies and the rock, and spawned on the
		// player so they overlap at the next Step.
		GameObject thing = Spawn(game.main.obstacles.Concat(game.main.enemies).Append(game.main.rollingStone).First(p => p.name == name), 0);
		Host.Step();
		Assert.Equal(GameState.GameOver, game.score.gameState);
		Assert.Equal(0, game.main.camSpeed);
		Assert.Equal("die", game.player.character.animation.playing);
		Assert.Equal("default", Camera.main.animation.playing);
		Assert.Contains("sound: game over", Heard());
		Assert.Contains(Host.scene, go => go.name == "DeathFX");
		if(name == "TrapBase")
			Assert.Equal("default", thing.animation.playing);
	}
	
	[Fact]
	public void GameOverScoresAndKeepsTheBest()
	{
		PlayerPrefs.SetInt("GLStars", 5);
		Running();
		// 5 stars saved before the run plus 2 collected gives the 7 checked below.
		game.score.CoinCollect(2);
		Host.Run(1);
		Spawn(game.main.obstacles[0], 0);
		Host.Step();
		// For example, a time of 1.50 gives 1.5 × 120 + 100 = 280; ±1 allows for the shown time
		// being rounded.
		int score = Mathf.RoundToInt(float.Parse(game.score.timeText.text) * 120 + 100);
		Assert.True(GameObject.Find("GameOverPanel"));
		Assert.InRange(int.Parse(game.score.currentScoreText.text), score - 1, score + 1);
		Assert.Equal(game.score.currentScoreText.text, game.score.highScoreText.text);
		Assert.Equal("2", game.score.starsCollectedText.text);
		Assert.Equal(7, PlayerPrefs.GetInt("GLStars"));
		// Reset drops the cached prefs, so GetInt rereads the file; this shows SCORE was written
		// to disk.
		Host.Reset();
		Assert.Equal(game.score.currentScoreText.text, PlayerPrefs.GetInt("SCORE").ToString());
	}
	
	[Fact]
	public void PauseStopsTheRunAndItsTime()
	{
		Running();
		Host.Step(null, Left);
		GameObject bullet = Tagged("Bullet").Single();
		GameObject rock = Spawn(game.main.rollingStone, 50);
		Host.Run(0.5f);
		game.score.AlterGameState(GameState.GamePaused);
		// While paused, the rig, the bullet and the rock hold still and the time label stops.
		Vector3[] before = { game.rig.position, bullet.transform.position, rock.transform.position };
		string time = game.score.timeText.text;
		Host.Run(1);
		Assert.Equal(before, new[] { game.rig.position, bullet.transform.position, rock.transform.position });
		Assert.Equal(time, game.score.timeText.text);
		Assert.Equal(0, game.player.character.animation["run"].speed);
		game.score.AlterGameState(GameState.GameRunning);
		// The run animation's speed is 0 while paused and 2.7 after resuming.
		Assert.Equal(2.7f, game.player.character.animation["run"].speed);
		Host.Run(0.5f);
		Assert.Equal(float.Parse(time) + 0.5f, float.Parse(game.score.timeText.text), 2);
	}
	
	[Fact]
	public void MusicEffectsAndMuteToggles()
	{
		game = GameScene.Build();
		// Menu music plays in the first Step of Build, and gameplay music after its level load.
		Assert.EndsWith("sound: menu music\n  sound: gameplay music\n", Heard());
		AudioManager audioManager = (AudioManager)Object.FindObjectOfType(typeof(AudioManager));
		Host.LoadLevel(2);
		Assert.Equal("  sound: menu music\n", Heard());
		audioManager.StarCollectSound();
		Assert.Equal("  sound: star\n", Heard());
		audioManager.SoundToggle(true);
		audioManager.MusicToggle(true);
		audioManager.StarCollectSound();
		Assert.Equal("", Heard());
		// Both toggles are saved as 1, so their product is 1.
		Assert.Equal(1, PlayerPrefs.GetInt("SoundToggle") * PlayerPrefs.GetInt("MusicToggle"));
		audioManager.MusicToggle(false);
		// Unmuting the music restarts the menu music, the last level loaded being 2.
		Assert.Equal("  sound: menu music\n", Heard());
	}
	
	[Fact]
	public void JumpTuningPanel()
	{
		game = GameScene.Build();
		TestingPlayerJumpScript panel = new GameObject("JumpPanel").AddComponent<TestingPlayerJumpScript>();
		panel.playerScript = game.player;
		panel.jumpValue = panel.gameObject.AddComponent<UILabel>();
		panel.gravityValue = panel.gameObject.AddComponent<UILabel>();
		Host.Step();
		// The panel starts at a jump value of 29; one increase gives 30, and one gravity decrease
		// leaves both the label and the player at 9.
		Assert.Equal("29", panel.jumpValue.text);
		panel.IncreaseJumpValue();
		panel.DecreaseGravity();
		Assert.Equal("30", panel.jumpValue.text);
		Assert.Equal("9", panel.gravityValue.text);
		Assert.Equal(9, game.player.gravity);
	}
	
	[Fact]
	public void SimpleControllerJumps()
	{
		GameObject player = new GameObject("Player");
		player.AddComponent<CharacterController>();
		player.AddComponent<PlayerController>().jumpHeight = 10;
		// This first Step runs Start before the frame that presses Jump.
		Host.Step();
		Host.Step("Jump");
		Host.Run(0.5f);
		Assert.True(player.transform.position.y > 2);
		Host.Run(2);
		Assert.Equal(0, player.transform.position.y);
	}
	
	[Fact]
	public void ViewportFitsBetweenTwoPoints()
	{
		GameObject main = new GameObject("Main Camera");
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		GameObject ui = new GameObject("UI Camera");
		Camera camera = ui.AddComponent<Camera>();
		UIViewport viewport = ui.AddComponent<UIViewport>();
		viewport.topLeft = new GameObject("TopLeft").transform;
		viewport.topLeft.position = new Vector3(-5, 2.5f, 0);
		viewport.bottomRight = new GameObject("BottomRight").transform;
		viewport.bottomRight.position = new Vector3(5, -2.5f, 0);
		viewport.fullSize = 2;
		Host.Step();
		// The main camera's size 5 gives 640 / 2 / 5 = 64 pixels per unit, so the corners land at
		// (160, 480) and (800, 160). That is x 160/960 = 1/6, y 160/640 = 0.25, width 640/960 =
		// 2/3 and height 320/640 = 0.5.
		Assert.Equal(new Rect(1 / 6.0f, 0.25f, 2 / 3.0f, 0.5f), camera.rect);
		Assert.Equal(1, camera.orthographicSize);
	}
	
	[Fact]
	public void BestScoreIsReplacedOnlyWhenBeaten()
	{
		game = GameScene.Build();
		game.score.SetScore(5000);
		// 4000 does not beat the saved 5000, so the best stays; 6000 replaces it.
		game.score.SaveScores(4000);
		Assert.Equal(5000, game.score.GetScore);
		game.score.SaveScores(6000);
		Assert.Equal(6000, game.score.GetScore);
	}
	
	[Fact]
	public void AmmoNeverFallsBelowZero()
	{
		Running();
		// Firing 20 from 15 stops at 0.
		game.score.BulletShotCount(20);
		Assert.Equal("0/15", game.score.numBulletsText.text);
	}
	
	[Fact]
	public void GunPickupsOnlyOnLowAmmoAndEveryOtherTime()
	{
		Running();
		// With full ammo, 50 waves bring no pickup. At 4 bullets, four calls give two pickups, one
		// every other call.
		for(int i = 0; i < 50; i++)
			game.main.SpawnWaveOne(new Vector3(1000, 0, 0));
		Assert.DoesNotContain(Host.scene, go => go.name == "GunPickup");
		game.score.Bullets = 4;
		for(int i = 0; i < 4; i++)
			game.main.GenerateGunPickup(new Vector3(1000, 0, 0));
		Assert.Equal(2, Host.scene.Count(go => go.name == "GunPickup"));
		for(int i = 0; i < 50; i++)
			game.main.SpawnWaveOne(new Vector3(1000, 0, 0));
		Assert.True(Host.scene.Count(go => go.name == "GunPickup") > 2);
	}
	
	[Fact]
	public void AnEnemyDiesOnceAndLaterBulletsPassThrough()
	{
		Running();
		// The UFO dies from one hit. The second bullet passes through, so one bullet remains and
		// the death sound plays once.
		GameObject ufo = Spawn(game.main.enemies[1], 40);
		Host.Step(null, Left);
		Host.Step(null, Left);
		Host.Run(1);
		Assert.Equal(0, ufo.GetComponent<EnemyBehaviour>().hitsToDie);
		Assert.Single(Tagged("Bullet"));
		Assert.Single(Heard().Split('\n'), line => line.Contains("enemy death"));
		Host.Run(2);
		Assert.False(ufo);
	}
	
	[Fact]
	public void ThemeChangesOnEveryEleventhPlatform()
	{
		Running();
		// Each n pairs with one PlatformChange call in order; the n values kept are those whose
		// call returned true, one in every eleven.
		int[] changes = Enumerable.Range(5, 30).Where(n => game.main.PlatformChange()).ToArray();
		Assert.Equal(new[] { 11, 22, 33 }, changes);
	}
	
	[Fact]
	public void CoinsComeFromAPoolOf23()
	{
		Running();
		game.main.GeneratePatternCoins(new Vector3(1000, 0, 0));
		// The pattern gives five coins at heights 4, 6, 8, 6 and 4. Asking for 30 more still
		// leaves only 23 active coins.
		Assert.Equal(new float[] { 4, 6, 8, 6, 4 }, Tagged("Coin").Select(coin => coin.transform.position.y));
		game.main.GenerateStraightCoins(30, new Vector3(1000, 0, 0));
		Assert.Equal(23, Tagged("Coin").Length);
	}
	
	[Fact]
	public void MuteSettingsAreReadAtStart()
	{
		// The toggles are saved before Build, so the scripts read them at start: nothing is heard,
		// and a spawned enemy's source is muted.
		PlayerPrefs.SetInt("MusicToggle", 1);
		PlayerPrefs.SetInt("SoundToggle", 1);
		Running();
		Assert.DoesNotContain("sound:", Heard());
		GameObject enemy = Spawn(game.main.enemies[0], 30);
		Host.Run(0.5f);
		Assert.True(enemy.audio.mute);
		Assert.DoesNotContain("sound:", Heard());
	}
}
