/*
 * Runs the player character: a CharacterController under constant gravity, touch input that shoots
 * on the left half of the screen and jumps on the right, and idle, run, jump, fall and die
 * animations. Input is read only while the game is running and the controller is grounded, but
 * gravity and movement apply every frame. Trigger contacts decide the outcome. Obstacles, rocks,
 * enemies, UFOs and traps end the game, while coins and gun pickups update ScoreManager through
 * MainScript.
 */
using UnityEngine;
using System.Collections;

public class PlayerScript : MonoBehaviour 
{
	private bool canJump;
	
	private Vector3 initPos;
	private MainScript mainScript;
	
	public GameObject character;
	
	private Rect leftHalfRect;
	private Rect rightHalfRect;
	
	/// <summary>
	/// Bullets granted by a gun pickup, read from saved prefs with a default of 10; a pickup sets
	/// the count rather than adding to it.
	/// </summary>
	private int bulletPickupVal;
	private AudioManager audioManager;
	
	private CharacterController controller;
    private Vector3 direction;
	private bool isGrounded = true;
	/// <summary>
	/// Makes the fall animation start only once per airborne phase; Jump clears it.
	/// </summary>
	private bool isFallingDown;
	public float jumpHeight = 29.0f;
	public float gravity = 10.0f;
	
		
	void Start () 
	{
		initPos = gameObject.transform.localPosition;	
		mainScript = GameObject.Find("GameManager").GetComponent<MainScript>();
		
		// Idle and run loop and die clamps; jump, fall and die sit on layer 1, so they override
		// the looping run.
		character.animation["idle"].wrapMode = WrapMode.Loop;
		character.animation["run"].wrapMode = WrapMode.Loop;
		character.animation["die"].wrapMode = WrapMode.ClampForever;
		
		character.animation["run"].speed = 2.7f;
		character.animation["jump"].speed = 0.6f;
		character.animation["fall"].speed = 0.6f;
		
		character.animation["die"].layer = 1;
		character.animation["jump"].layer = 1;
		character.animation["fall"].layer = 1;
		
		character.animation.Play("idle");
		
		controller = GetComponent<CharacterController>();
		
		// Both rects start 30% of the screen height below the bottom edge, so they cover only the
		// lower 70% of the screen, and touches in the top 30% trigger nothing.
		leftHalfRect = new Rect(0, -Screen.height * 0.3f, (Screen.width/2), Screen.height );
		rightHalfRect = new Rect( (Screen.width/2), -Screen.height * 0.3f, (Screen.width/2), Screen.height );
		
		bulletPickupVal = PlayerPrefs.GetInt("currentAmmoPick", 10);
		
		audioManager = FindObjectOfType(typeof(AudioManager)) as AudioManager;
	}
	
	void Update () 
	{
		if(mainScript.scoreManager.gameState == GameState.GameRunning)
		{
			//Jump/Shoot using touches
			if(controller.isGrounded)
			{
				if(Input.touchCount > 0)
				{
					// Every touch that began this frame is handled, so a left and a right touch
					// together both shoot and jump.
					foreach(Touch t in Input.touches)
					{
						if(t.phase == TouchPhase.Began)
						{
							if(leftHalfRect.Contains(t.position))
							{
								Shoot();
							}
							
							if(rightHalfRect.Contains(t.position))
							{
								Jump();
							}
						}
					}
				}
			}
			else
			{
				if(!isFallingDown)
				{
					// The fall animation starts only after the jump's apex, once vertical speed
					// turns negative.
					if(direction.y < 0)
					{
						character.animation.Play("fall");
						isFallingDown = true;
					}
				}
			}
		}
		
		// Runs in every state, so the player keeps falling and settling even while paused or after
		// game over.
		direction.y -= gravity * Time.deltaTime;
        controller.Move(direction * Time.deltaTime);
	}
	
	private void Jump()
	{
		direction.y = jumpHeight;
		character.animation.Play("jump");
		
		isFallingDown = false;
		
		if(audioManager != null)
		{
			audioManager.PlayerJumpSound();
		}
	}
	
	private void Shoot()
	{
		if(audioManager != null)
		{
			// The sound check runs before GenerateBullet spends a bullet, so an empty gun plays
			// the counter sound and spawns nothing.
			if(mainScript.scoreManager.Bullets > 0)
			{
				audioManager.BulletShootSound();
			}
			else
			{
				audioManager.CounterSound();
			}
		}
		
		mainScript.GenerateBullet( transform.position + new Vector3(4, 2, -0.5f) ) ;
	}
	
	void OnTriggerEnter( Collider _collider )
	{
		// Ignores contacts before the countdown ends and after death, so only the first fatal hit
		// runs the game-over steps.
		if(mainScript.scoreManager.gameState != GameState.GameRunning)
			return;
		
		// Each fatal branch stops the camera scroll, sets GameOver (which ScoreManager turns into
		// the score screen), plays die and the camera's animation, and spawns the death effect.
		if(_collider.gameObject.CompareTag("Obstacle"))
		{
			mainScript.camSpeed = 0.0f;
			mainScript.scoreManager.gameState = GameState.GameOver;
			character.animation.Play("die");
			Camera.main.gameObject.animation.Play();
			
			if(audioManager != null)
			{
				audioManager.GameOverSound();
			}
			
			mainScript.SpawnDeathEffect(transform.position);
		}
		
		if(_collider.gameObject.CompareTag("Rock"))
		{
			mainScript.camSpeed = 0.0f;
			mainScript.scoreManager.gameState = GameState.GameOver;
			character.animation.Play("die");
			Camera.main.gameObject.animation.Play();
			
			if(audioManager != null)
			{
				audioManager.GameOverSound();
			}
			
			mainScript.SpawnDeathEffect(transform.position);
		}
		
		if(_collider.gameObject.CompareTag("Coin"))
		{
			// Deactivated rather than destroyed, so the coin returns to MainScript's pool.
			_collider.gameObject.SetActiveRecursively(false);
			mainScript.scoreManager.CoinCollect(1);
			
			if(audioManager != null)
			{
				audioManager.StarCollectSound();
			}
			
			mainScript.SpawnCoinEffect(_collider.transform.position);
		}
		
		if(_collider.gameObject.CompareTag("Gun"))
		{
			// The Gun tag is on a child collider, so its parent object is removed.
			Destroy(_collider.transform.parent.gameObject);
			mainScript.scoreManager.Bullets = bulletPickupVal;
			
			if(audioManager != null)
			{
				audioManager.BulletPickupSound();
			}
		}
		
		if(_collider.gameObject.CompareTag("Enemy") || _collider.gameObject.CompareTag("UFO"))
		{
			mainScript.camSpeed = 0.0f;
			mainScript.scoreManager.gameState = GameState.GameOver;
			character.animation.Play("die");
			Camera.main.gameObject.animation.Play();
			
			if(audioManager != null)
			{
				audioManager.GameOverSound();
			}
			
			mainScript.SpawnDeathEffect(transform.position);
		}
		
		if(_collider.gameObject.CompareTag("Trap"))
		{
			mainScript.camSpeed = 0.0f;
			mainScript.scoreManager.gameState = GameState.GameOver;
			
			// The trap collider's parent owns the animation that plays on contact.
			_collider.transform.parent.gameObject.animation.Play();
			
			character.animation.Play("die");
			Camera.main.gameObject.animation.Play();
			
			if(audioManager != null)
			{
				audioManager.GameOverSound();
			}
			
			mainScript.SpawnDeathEffect(transform.position);
		}
	}
	
	public void PlayRunAnimation()
	{
		character.animation.CrossFade("run");
	}
	
	IEnumerator RunAnimDelay()
	{
		yield return new WaitForSeconds(0.02f);
		PlayRunAnimation();
	}
	
	/// <summary>
	/// Called by ScoreManager after each state change; pausing freezes only the run clip by setting
	/// its speed to zero.
	/// </summary>
	public void PauseResumeAnimations()
	{
		if(mainScript.scoreManager.gameState == GameState.GamePaused)
		{
			character.animation["run"].speed = 0;
		}
		else
		{
			character.animation["run"].speed = 2.7f;
		}
	}
}
