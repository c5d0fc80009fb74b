/*
 * Owns the game state and the HUD. A three-second countdown coroutine moves the state from
 * GameReady to GameRunning, Update shows survival time while running, and the first frame in
 * GameOver computes and saves the score. Other scripts change bullet, coin and hit counts through
 * its methods and the Bullets property, and each change refreshes the matching label. Scores and
 * the star total persist in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class ScoreManager : MonoBehaviour 
{
	public GameState gameState;
	public UILabel counter;
	public UILabel numStarsText;
	public UILabel numBulletsText;
	public UILabel timeText;
	public UILabel starsCollectedText;
	public UILabel currentScoreText;
	public UILabel highScoreText;

	
	private float pausedTime;
	private float timeSurvived;
	private float lastTime;
	/// <summary>
	/// Countdown value shown on the counter label, counting down from 3.
	/// </summary>
	int timer;
	
	int numCoins;
	int totalBullets;
	int availableBullets;
	int enemyHits;
	
	bool isGameOver;
	
	PlayerScript playerScript;
	GLGameplayBtnEvents glGamePlayEvents;
	AudioManager audiomanager;
	
	/// <summary>
	/// Bullets are loaded here in Awake, before MainScript's Start reads them to set its pickup
	/// threshold.
	/// </summary>
	void Awake()
	{
		numStarsText.text = numCoins.ToString();
		totalBullets = PlayerPrefs.GetInt("currentAmmoCapacity",15);
		availableBullets = PlayerPrefs.GetInt("currentStartAmmo",15);
		numBulletsText.text = availableBullets+"/"+totalBullets;
		timeText.text = "0";
		timeSurvived = 0;
		isGameOver = false;
		
		glGamePlayEvents = FindObjectOfType(typeof(GLGameplayBtnEvents)) as GLGameplayBtnEvents;
		audiomanager = FindObjectOfType(typeof(AudioManager)) as AudioManager;
	}
	
	void Start () 
	{
		gameState = GameState.GameReady;
		timer = 3;
        counter.text = timer.ToString();
		
		playerScript = GameObject.Find("MainPlayer/Zipper").GetComponent<PlayerScript>();
		
		StartCoroutine(StartTimer());
		
		numBulletsText.text = availableBullets+"/"+totalBullets;
	}
	
	void Update () 
	{
		if(gameState == GameState.GameRunning)
		{
			// Elapsed time since GO minus pausedTime. Example: GO at 10 s and Time.time of 25 s
			// with no pause gives 15.00.
			timeSurvived = (Time.time - lastTime - pausedTime);
			timeText.text = timeSurvived.ToString("f02");
		}
		else if(gameState == GameState.GameOver && !isGameOver)
		{
			DisplayScoresAtGameOver();
			isGameOver = true;
		}
	}
	
	IEnumerator StartTimer()
	{
		// Shows 3, 2 and 1 one second apart with a tick each, then GO.., and hands control to the
		// player one second later.
		for(int i = 0; i < 3; i++)
		{
			if(audiomanager!= null)
			{
				audiomanager.CounterSound();
			}
			
			counter.text = timer.ToString();
			yield return new WaitForSeconds(1);
			timer = timer - 1;
		}
		
		counter.text = "GO..";
		if(audiomanager!= null)
		{
			audiomanager.CounterSound();
		}
		yield return new WaitForSeconds(0.5f);
		
		counter.gameObject.SetActiveRecursively(false);
		yield return new WaitForSeconds(0.5f);
		gameState = GameState.GameRunning;
		playerScript.PlayRunAnimation();
		lastTime = Time.time;
	}
	
	public void CoinCollect( int _values )
	{
		numCoins += _values;
		numStarsText.text = numCoins.ToString();
	}
	
	public void BulletShotCount( int _values )
	{
		availableBullets -= _values;
		// Clamped at zero, so extra shots never make the count negative.
		if(availableBullets <= 0) availableBullets = 0;
		
		numBulletsText.text = availableBullets+"/"+totalBullets;
	}
	
	public void EnemyHitCount( int _values )
	{
		enemyHits += _values;
	}
	
	public int Bullets
	{
		get{ return availableBullets; }
		set{
			availableBullets = value;
			numBulletsText.text = availableBullets+"/"+totalBullets;
		}
	}
	
	public void AlterGameState( GameState _state )
	{
		gameState = _state;
		playerScript.PauseResumeAnimations();
		pausedTime = Time.time - pausedTime ;
	}
	
	
	private void DisplayScoresAtGameOver()
	{
		// Example: 20.5 s survived and 7 coins gives 2460 + 350 = 2810.
		int finalScore = Mathf.RoundToInt((timeSurvived*120) + (numCoins * 50));
		
		SaveScores(finalScore);
		SaveStars(numCoins);
		
		starsCollectedText.text = numCoins.ToString();
		currentScoreText.text = finalScore.ToString();
		// Read after SaveScores, so it already includes a new best.
		highScoreText.text = GetScore.ToString();
		
		glGamePlayEvents.BroadcastMessage("GameOver",SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetScore( int _score )
	{
		PlayerPrefs.SetInt("SCORE",_score);
	}
	
	public int GetScore
	{
		get{ return PlayerPrefs.GetInt("SCORE"); }
	}
	
	public void SaveScores( int _score ) 
	{
        if (_score > GetScore) 
		{
            SetScore(_score);
		}
	}
	
	void SaveStars( int _value ) 
	{
		// Stars add up across games, unlike the score, which keeps only the maximum.
		int oldStars = PlayerPrefs.GetInt("GLStars");
		oldStars = oldStars + _value;
		PlayerPrefs.SetInt("GLStars",oldStars);
	}
}
