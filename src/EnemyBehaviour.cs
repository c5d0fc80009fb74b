/*
 * Drives one enemy. It waits until the player is within 60 units ahead of it, then moves left each
 * frame and plays its looping sound unless muted. It is destroyed once it is 20 units behind the
 * player. Bullet triggers lower hitsToDie, and reaching zero plays a death sound, clears the tag
 * and speed, and starts a flashing coroutine that ends by destroying the enemy. Walking enemies
 * play their die clip before flashing, while non-walking ones flash after a short fixed delay.
 */
using UnityEngine;
using System.Collections;

public class EnemyBehaviour : MonoBehaviour 
{
	public Transform mainPlayer;
	public int hitsToDie;
	
	private Transform thisTransform;
	private GameObject enemyMeshGO;
	/// <summary>
	/// Set once the run crossfade starts, so the crossfade is not restarted every frame.
	/// </summary>
	private bool isRunning;
	private AudioManager audioManager;
	/// <summary>
	/// Set only when a saved sound toggle of 1 muted an existing AudioSource; Update checks it
	/// before replaying the clip.
	/// </summary>
	private bool isAudioMuted;
	
	public float walkSpeed = 2.0f;
	public bool walkingEnemy = true;
	
	void Start()
	{
		mainPlayer = GameObject.Find("MainPlayer").transform;
		thisTransform = gameObject.transform;
		// The first child holds the animated mesh, so animation and flashing act on it rather than
		// on the root.
		enemyMeshGO = gameObject.transform.GetChild(0).gameObject;
		
		isRunning = false;
		if(walkingEnemy)
		{
			enemyMeshGO.animation.Play("idle");
		}
		
		if( PlayerPrefs.GetInt("SoundToggle") == 1 )
		{
			Debug.Log("MUTED Enemy");
			if(audio)
			{
				audio.mute = true;
				isAudioMuted = true;
			}
		}
		
		if(GameObject.Find("AudioManager") != null)
			audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
	}
	
	void Update()
	{
		//Move the object
		if(thisTransform.position.x <= mainPlayer.position.x + 60.0f)
		{
			thisTransform.Translate(Vector3.left * walkSpeed * Time.deltaTime);
			
			if(walkingEnemy && !isRunning)
			{
				enemyMeshGO.animation.CrossFade("run");
				isRunning = true;
			}
			
			//Play Soundclip
			if(!audio.isPlaying)
			{
				if(!isAudioMuted)
				{
					audio.Play();
				}
			}
		}
		
		//Destroy the object
		if(thisTransform.position.x < mainPlayer.position.x - 20.0f)
		{
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter( Collider _collider )
	{
		// A count already at zero means death is under way, so later bullets pass through without
		// being destroyed or counted again.
		if(hitsToDie == 0)
			return;
		
		if(_collider.gameObject.CompareTag("Bullet"))
		{
			Destroy(_collider.transform.gameObject);
			ReduceHitCount();
		}
	}
	
	private void ReduceHitCount()
	{
		hitsToDie--;
		
		if(walkingEnemy && hitsToDie == 0)
		{
			PlayDeathAudio();
			enemyMeshGO.animation.Play("die");
			StartCoroutine(StartFlashing());
		}
		else if(!walkingEnemy && hitsToDie == 0)
		{
			PlayDeathAudio();
			StartCoroutine(UFOFlashing());
		}
	}
	
	private void StopMoving()
	{
		walkSpeed = 0.0f;
	}
	
	private IEnumerator StartFlashing()
	{
		// Flashing toggles from the current active state; 16 toggles at 0.1 s each take 1.6 s and
		// leave the mesh in its starting state before destruction.
		bool isEnabled = enemyMeshGO.active;
		// The player's trigger check looks for the Enemy or UFO tag, so once the tag is cleared a
		// dying enemy no longer kills the player.
		gameObject.tag = "Untagged";
		walkSpeed = 0.0f;
		
		// Waits for the whole die clip, then disables the Animation so the last pose holds while
		// flashing.
		yield return new WaitForSeconds( enemyMeshGO.animation["die"].clip.length );
		enemyMeshGO.animation.enabled = false;
		
		for(int i = 0; i < 16; i++)
		{
			isEnabled = !isEnabled;
			enemyMeshGO.SetActiveRecursively(isEnabled);
			yield return new WaitForSeconds(0.1f);
		}
		
		Destroy(gameObject);
	}
	
	private IEnumerator UFOFlashing()
	{
		bool isEnabled = enemyMeshGO.active;
		gameObject.tag = "Untagged";
		walkSpeed = 0.0f;
		
		yield return new WaitForSeconds( 0.1f );
		
		for(int i = 0; i < 16; i++)
		{
			isEnabled = !isEnabled;
			enemyMeshGO.SetActiveRecursively(isEnabled);
			yield return new WaitForSeconds(0.1f);
		}
		
		Destroy(gameObject);
	}
	
	private void PlayDeathAudio()
	{
		// Muting the enemy's own loop leaves only the shared manager's death sound.
		audio.mute = true;
		
		if(audioManager != null)
		{
			audioManager.EnemyDeathSound();
		}
	}
}
