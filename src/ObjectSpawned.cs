/*
 * Shared behaviour for spawned pickups and hazards. While the game is not paused, rolling objects
 * move left and spin their child once the player is within 55 units. Any object more than 20 units
 * behind the player is removed. Coins are only deactivated so MainScript's pool can reuse them,
 * and everything else is destroyed.
 */
using UnityEngine;

public class ObjectSpawned : MonoBehaviour 
{
	public Transform mainPlayer;
	public bool isRollingObject;
	private Transform stoneTransform;
	private Transform thisTransform;
	public float rollingSpeed;
	
	private ScoreManager scoreManager;
	
	private bool isCoin;
	
	void Awake()
	{
		if( gameObject.tag == "Coin")
		{
			isCoin = true;
		}
		else
		{
			isCoin = false;
		}
		
		if( PlayerPrefs.GetInt("SoundToggle") == 1 )
		{
			Debug.Log("MUTE");
			if(audio)
			{
				audio.mute = true;
			}
		}
	}
	
	void Start () 
	{
		mainPlayer = GameObject.Find("MainPlayer").transform;
		thisTransform = gameObject.transform;
		
		if(isRollingObject)
			stoneTransform = gameObject.transform.GetChild(0);
		
		scoreManager = GameObject.Find("GameManager").GetComponent<ScoreManager>();
	}
	
	void Update () 
	{
		if(scoreManager.gameState != GameState.GamePaused)
		{
			//Move the rock
			if(isRollingObject)
			{
				if(thisTransform.position.x <= mainPlayer.position.x + 55.0f)
				{
					thisTransform.Translate(Vector3.left * rollingSpeed * Time.deltaTime);
					stoneTransform.Rotate(rollingSpeed * Time.deltaTime * 10.0f, 0, 0);
				}
			}
			
			//Destroy the object
			if(gameObject.transform.position.x < mainPlayer.position.x - 20.0f)
			{
				if(isCoin)
				{
					gameObject.SetActiveRecursively(false);
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
