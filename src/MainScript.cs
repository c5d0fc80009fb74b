/*
 * Central game manager that scrolls the camera while the game runs, keeps the shared platform
 * counter and mode, and decides what each recycled platform spawns. Platform resets call
 * SpawnObjectsInWorld, which flips between two spawn waves whenever the counter reaches a randomly
 * drawn threshold. Coins come from a pool of 23 instances that are repositioned and reactivated
 * rather than created, while the other spawned objects are instantiated fresh. ScoreManager on the
 * same object supplies the game state and bullet counts.
 */
using UnityEngine;

public class MainScript : MonoBehaviour 
{
	/// <summary>
	/// Starts at 4 and is incremented by PlatformChange; segments multiply it by their width to
	/// place themselves.
	/// </summary>
	public int numPFGenerated; 
	public int platformMode;
	/// <summary>
	/// Holds 1 or -1: 1 selects SpawnWaveOne and -1 selects SpawnWaveTwo.
	/// </summary>
	public int waveSpawned;
	
	private int waveChangeThreshold;
	private int generateBulletThreshold;
	private bool generateGunPickUp;
	
	public Transform myCam;
	public GameObject[] obstacles;
	public GameObject coinPrefab;
	public GameObject bulletPrefab;
	public GameObject rollingStone;
	public GameObject[] enemies;
	public GameObject gunPickupPrefab;
	public GameObject deathFXPrefab;
	public GameObject coinFXPrefab;
	
	public float camSpeed = 20.0f;
	
	public ScoreManager scoreManager;
	
	public GameObject[] coinPoolParty;
	public GameObject[] startEnemies;
		
	void Start () 
	{
		numPFGenerated = 4;
		scoreManager = gameObject.GetComponent<ScoreManager>();
		waveSpawned = 1;
		// The integer Random.Range excludes its maximum, so the first wave switch happens on
		// segment 25 to 33.
		waveChangeThreshold = Random.Range(25, 34);
		
		generateGunPickUp = true;
		
		coinPoolParty = new GameObject[23];
		for(int i = 0; i < coinPoolParty.Length; i++)
		{
			coinPoolParty[i] = (GameObject)Instantiate(coinPrefab, new Vector3(-1000.0f, 0, 0), Quaternion.identity);
			coinPoolParty[i].SetActiveRecursively(false);
		}
		
		// Draws 0, 1 or 2; a 2 shows no starting enemy, so only the first two startEnemies entries
		// are ever used.
		int enemyIdx = Random.Range(0, 3);
		if(enemyIdx != 2)
		{
			startEnemies[enemyIdx].SetActiveRecursively(true);
		}
		
		// Example: 15 starting bullets gives round(5.0)=5, so wave one offers gun pickups only
		// while fewer than 5 bullets remain.
		generateBulletThreshold = Mathf.RoundToInt( scoreManager.Bullets / 3.0f );
	}
	
	void Update () 
	{
		if(scoreManager.gameState == GameState.GameRunning)
		{
			myCam.Translate(Vector3.right * camSpeed * Time.deltaTime);
		}
	}
	
	public void GenerateObstacles ( Vector3 _pos ) 
	{
		Instantiate(obstacles[Random.Range(0, obstacles.Length)], _pos, Quaternion.identity);
	}
	
	public void GenerateGunPickup( Vector3 _pos )
	{
		if(generateGunPickUp)
			Instantiate( gunPickupPrefab, _pos, Quaternion.identity );
		
		// Flips on every call, so only every other request actually creates a pickup.
		generateGunPickUp = !generateGunPickUp;
	}
	
	public void GenerateBullet( Vector3 _pos )
	{
		if(scoreManager.Bullets > 0)
		{
			scoreManager.BulletShotCount(1);
			Instantiate(bulletPrefab, _pos, Quaternion.identity);
		}
	}
	
	public void GenerateCoins( Vector3 _pos )
	{
		if(Random.value > 0.65F)
		{
			GeneratePatternCoins( _pos );
		}
		else
		{
			GenerateStraightCoins( Random.Range(3, 7), _pos );
		}
	}
	
	public void GenerateStraightCoins ( int _numCoins, Vector3 _pos ) 
	{
		int modVal = Random.Range(0, 5);
		
		for(int i = 0; i < _numCoins; i++)
		{
			// Takes the first inactive pooled coin; when all 23 are active, that coin is silently
			// skipped.
			foreach( GameObject coin in coinPoolParty )
			{
				if( !coin.active )
				{
					coin.transform.position = new Vector3( _pos.x - i * 3.2f, modVal + _pos.y, _pos.z );
					coin.SetActiveRecursively(true);
					break;
				}
			}
		}
	}
	
	public void GeneratePatternCoins( Vector3 _pos )
	{
		for(int i = 0; i < 5; i++)
		{
			foreach( GameObject coin in coinPoolParty)
			{
				if( !coin.active )
				{
					// PingPong over i=0..4 gives 0,1,2,1,0, so the heights are 4,6,8,6,4, forming
					// an arch that ignores _pos.y.
					coin.transform.position = new Vector3( _pos.x - i * 3.2f, Mathf.PingPong(i, 2) * 2 + 4, _pos.z );
					coin.SetActiveRecursively(true);
					break;
				}
			}
		}
	}
	
	public bool PlatformChange()
	{
		numPFGenerated++;
		
		// Every 11th segment draws a new mode from 0 to 2, and the caller treats a true result as
		// a mesh swap.
		if(numPFGenerated % 11 == 0)
		{
			platformMode = Random.Range(0, 3);
			return true;
		}
		
		return false;
	}
	
	public void SpawnEnemies( Vector3 _pos )
	{
		// The exclusive upper bound means the last entry is never picked here; SpawnUFO uses only
		// that entry.
		Instantiate( enemies[ Random.Range(0, enemies.Length - 1 ) ], _pos, Quaternion.identity );
	}
	
	public void SpawnUFO( Vector3 _pos )
	{
		Instantiate( enemies[ enemies.Length - 1 ], _pos, Quaternion.identity );
	}
	
	public void SpawnRollingRock( Vector3 _pos )
	{
		Instantiate( rollingStone, _pos, Quaternion.identity );
	}
	
	public void SpawnObjectsInWorld( Vector3 _pos )
	{
		if(numPFGenerated == waveChangeThreshold)
		{
			waveSpawned = waveSpawned * -1;
			// The next switch lies 14 to 19 segments ahead.
			waveChangeThreshold = numPFGenerated + Random.Range(14, 20);
		}
		
		if(waveSpawned == 1)
		{
			SpawnWaveOne(_pos);
		}
		else
		{
			SpawnWaveTwo(_pos);
		}
	}
	
	public void SpawnWaveOne( Vector3 _pos )
	{
		// Overall odds: coins plus obstacle 36%, rock 12%, gun pickup or enemy 12%, enemy alone
		// 5.2%, coins alone 34.8%.
		if( Random.value > 0.4f )
		{
			float dp = Random.value;
			if(dp > 0.4f)
			{
				GenerateCoins(_pos + new Vector3(-7, 3, 0 ) );
				GenerateObstacles( _pos + new Vector3(7, 1, 0 ) );
			}
			else
			{
				if(dp < 0.2f)
				{
					SpawnRollingRock(_pos + new Vector3(7, 1, 0 ) );
				}
				else
				{
					if(scoreManager.Bullets < generateBulletThreshold)
					{
						GenerateGunPickup(_pos + new Vector3(7, 1, 0 ));
					}
					else
					{
						SpawnEnemies( _pos + new Vector3(7, 1, 0 ) );
					}
				}
			}
		}
		else
		{
			if( Random.value > 0.87f )
			{
				SpawnEnemies( _pos + new Vector3(7, 1, 0 ) );
			}
			else
			{
				GenerateCoins( _pos + new Vector3(-7, 3, 0 ) );
			}
		}
	}
	
	public void SpawnWaveTwo( Vector3 _pos )
	{
		// Wave two spawns no coins: 40% rock, 30% enemy, and 30% UFO raised to height 3 or 6.
		if(Random.value > 0.6f)
		{
			SpawnRollingRock(_pos + new Vector3(7, 1, 0 ) );
		}
		else
		{
			if(Random.value > 0.5f)
			{
				SpawnEnemies( _pos + new Vector3(7, 1, 0 ) );
			}
			else
			{
				SpawnUFO( _pos + new Vector3(7, Random.Range(1, 3) * 3, 0 ) );
			}
		}
	}
	
	public void SpawnDeathEffect(Vector3 _pos)
	{
		Instantiate(deathFXPrefab, _pos, Quaternion.identity);
	}
	
	public void SpawnCoinEffect(Vector3 _pos)
	{
		Instantiate(coinFXPrefab, _pos, Quaternion.identity);
	}
}
