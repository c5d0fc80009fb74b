// Unity's part for the gameplay level: its objects, as the scene file would hold them, with blank
// placeholders for the art (meshes, animations, sound clips).
using UnityEngine;

public class GameScene
{
	public MainScript main;
	public ScoreManager score;
	public PlayerScript player;
	public Transform rig;
	// The HUD labels, then the game-over panel's.
	public UILabel[] labels;
	
	// The menu level's AudioManager starts, then the gameplay level (3) loads and its scene is built.
	public static GameScene Build()
	{
		// Reset empties the scene and rereads the prefs, so Build can run again in one process. It
		// also leaves the host building, so nothing made here wakes before the first Step.
		Host.Reset();
		GameObject audioGO = Make("AudioManager", null, 0, 0);
		AudioManager audioManager = audioGO.AddComponent<AudioManager>();
		// One clip goes both to the AudioSource on the AudioManager object and to mainMenuMusic.
		audioManager.mainMenuMusic = audioGO.AddComponent<AudioSource>().clip = Clip("menu music");
		audioManager.gamePlayMusic = Clip("gameplay music");
		Make("Effects", audioGO.transform, 0, 0).AddComponent<AudioSource>();
		// Clip i is named effects[i]. The nine slots match the nine names, so a new effect needs
		// both the array and the name list to grow.
		audioManager.oneShotClips = new AudioClip[9];
		string[] effects = { "button click", "jump", "shot", "game over", "counter", "enemy death", "UFO death", "star", "gun pickup" };
		for(int i = 0; i < effects.Length; i++)
			audioManager.oneShotClips[i] = Clip(effects[i]);
		// This first frame wakes and starts the AudioManager while only menu objects exist.
		// LoadLevel then removes every root object that DontDestroyOnLoad did not mark kept.
		Host.Step();
		// Besides removing objects, LoadLevel sends OnLevelWasLoaded(3) to the survivors and sets
		// the host building again, so everything made below first wakes together on the next Step.
		Host.LoadLevel(3);
		
		GameScene scene = new GameScene();
		GameObject manager = Make("GameManager", null, 0, 0);
		scene.main = manager.AddComponent<MainScript>();
		scene.score = manager.AddComponent<ScoreManager>();
		
		// The camera and the player hang under the rig, so moving the rig carries both; the camera
		// sits 10 units right of it and 5 up.
		scene.rig = Make("CameraRig", null, 0, 0).transform;
		GameObject cam = Make("Main Camera", scene.rig, 10, 5);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<Animation>();
		// The player is Zipper under MainPlayer, reachable with the path form
		// GameObject.Find("MainPlayer/Zipper").
		GameObject zipper = Make("Zipper", Make("MainPlayer", scene.rig, 0, 0).transform, 0, 0);
		scene.player = zipper.AddComponent<PlayerScript>();
		// The box is 2 wide and 8 high, centred on the transform.
		zipper.AddComponent<CharacterController>().size = new Vector3(2, 8, 2);
		scene.player.character = Make("character", zipper.transform, 0, 0);
		scene.player.character.AddComponent<Animation>();
		
		// Four platforms sit at x = 0, 51.6355, 103.271 and 154.9065. Each has a spawn point 25
		// units in and three theme meshes.
		for(int i = 0; i < 4; i++)
		{
			GameObject platform = Make("Platform", null, i * 51.6355f, 0);
			EnvironmentDestroyer destroyer = platform.AddComponent<EnvironmentDestroyer>();
			destroyer.myCam = scene.rig;
			Make("SpawnPoint", platform.transform, 25, 0);
			destroyer.pfMeshes = new GameObject[3];
			for(int m = 0; m < 3; m++)
			{
				destroyer.pfMeshes[m] = Make("Theme" + m, platform.transform, 0, 0);
				// All themes start hidden; the tests expect exactly the one matching platformMode
				// to show once a platform has moved ahead.
				destroyer.pfMeshes[m].active = false;
			}
		}
		
		MainScript main = scene.main;
		main.myCam = scene.rig;
		// The trap's base has width 0, so Spawned gives it no collider; its child carries the 2 by
		// 1 "Trap" box.
		GameObject trap = Spawned("TrapBase", "Untagged", 0, 0);
		trap.AddComponent<Animation>();
		Box(Make("Trap", trap.transform, 0, 0), "Trap", 2, 1);
		// Index 0 is the block and index 1 the trap; the tests rely on this order.
		main.obstacles = new GameObject[] { Spawned("Block", "Obstacle", 2, 2), trap };
		main.coinPrefab = Spawned("Coin", "Coin", 1, 1);
		main.bulletPrefab = Spawned("Bullet", "Bullet", 1, 0.5f);
		main.bulletPrefab.AddComponent<BulletScript>().bulletSpeed = 1;
		main.rollingStone = Spawned("Rock", "Rock", 2, 2);
		main.rollingStone.GetComponent<ObjectSpawned>().isRollingObject = true;
		main.rollingStone.GetComponent<ObjectSpawned>().rollingSpeed = 10;
		// This is the rock's first child, which the tests watch turning.
		Make("Stone", main.rollingStone.transform, 0, 0);
		// The arguments are hits to die, then box width and height: the Enemy takes 3 hits in a 2
		// by 3 box, the UFO 1 hit in a 3 by 2 box.
		main.enemies = new GameObject[] { Enemy("Enemy", 3, 2, 3), Enemy("UFO", 1, 3, 2) };
		main.enemies[1].GetComponent<EnemyBehaviour>().walkingEnemy = false;
		main.gunPickupPrefab = Spawned("GunPickup", "Untagged", 0, 0);
		Box(Make("Gun", main.gunPickupPrefab.transform, 0, 0), "Gun", 1, 1);
		main.deathFXPrefab = Spawned("DeathFX", "Untagged", 0, 0);
		main.coinFXPrefab = Spawned("CoinFX", "Untagged", 0, 0);
		// Host.Prefab takes each template and its children out of the scene, so they neither
		// update nor collide. Children must already be attached, because it walks them at call
		// time. Copies made by Instantiate go back into the scene.
		foreach(GameObject prefab in new GameObject[] { main.obstacles[0], main.obstacles[1], main.coinPrefab, main.bulletPrefab, main.rollingStone, main.enemies[0], main.enemies[1], main.gunPickupPrefab, main.deathFXPrefab, main.coinFXPrefab })
			Host.Prefab(prefab);
		main.startEnemies = new GameObject[2];
		for(int i = 0; i < 2; i++)
		{
			// These are copies of the walking enemy at x 100 and 120, y 1, and they enter the
			// scene hidden.
			main.startEnemies[i] = (GameObject)Object.Instantiate(main.enemies[0], new Vector3(100 + i * 20, 1, 0), Quaternion.identity);
			main.startEnemies[i].SetActiveRecursively(false);
		}
		
		GameObject ui = Make("UI Root", null, 0, 0);
		GLGameplayBtnEvents events = ui.AddComponent<GLGameplayBtnEvents>();
		events.gameOverPanel = Make("GameOverPanel", ui.transform, 0, 0);
		string[] names = { "counter", "time", "stars", "bullets", "stars collected", "score", "best score" };
		scene.labels = new UILabel[names.Length];
		for(int i = 0; i < names.Length; i++)
			scene.labels[i] = Make(names[i], (i < 4 ? ui : events.gameOverPanel).transform, 0, 0).AddComponent<UILabel>();
		ScoreManager score = scene.score;
		score.counter = scene.labels[0];
		score.timeText = scene.labels[1];
		score.numStarsText = scene.labels[2];
		score.numBulletsText = scene.labels[3];
		score.starsCollectedText = scene.labels[4];
		score.currentScoreText = scene.labels[5];
		score.highScoreText = scene.labels[6];
		// Hiding the panel after its labels are added hides them too, since SetActiveRecursively
		// reaches the children.
		events.gameOverPanel.SetActiveRecursively(false);
		return scene;
	}
	
	/// <summary>
	/// With a null parent the local position is also the world position; z is always 0.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}
	
	/// <summary>
	/// The box is 2 deep and centred on the object.
	/// </summary>
	static void Box(GameObject go, string tag, float width, float height)
	{
		go.tag = tag;
		go.AddComponent<Collider>().size = new Vector3(width, height, 2);
	}
	
	/// <summary>
	/// The clip carries only a name, which the stub speaker prints when it plays.
	/// </summary>
	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
	
	// A spawned object, which ObjectSpawned removes once passed; with a width it is a box.
	static GameObject Spawned(string name, string tag, float width, float height)
	{
		GameObject go = Make(name, null, 0, 0);
		go.tag = tag;
		go.AddComponent<ObjectSpawned>();
		if(width > 0)
			Box(go, tag, width, height);
		return go;
	}
	
	/// <summary>
	/// Box tags the enemy with its own name, and its clip is named "&lt;name&gt; sound". The Mesh
	/// child holding the Animation is the first child, which the tests read through GetChild(0).
	/// </summary>
	static GameObject Enemy(string name, int hitsToDie, float width, float height)
	{
		GameObject go = Make(name, null, 0, 0);
		Box(go, name, width, height);
		go.AddComponent<EnemyBehaviour>().hitsToDie = hitsToDie;
		go.AddComponent<AudioSource>().clip = Clip(name + " sound");
		Make("Mesh", go.transform, 0, 0).AddComponent<Animation>();
		return go;
	}
}
