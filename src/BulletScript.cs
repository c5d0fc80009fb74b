/*
 * Moves a bullet along its local x axis, only while the game is running, and destroys it 60 world
 * units right of its spawn or when it touches an Obstacle.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour 
{
	private MainScript mainScript;
	public float bulletSpeed;

	private Transform thisTransform;
	private Vector3 initPos;
	
	void Start () 
	{
		mainScript = GameObject.Find("GameManager").GetComponent<MainScript>();

		// An inspector speed of 0 becomes 5, and any other value is replaced by twice the camera
		// speed.
		bulletSpeed = bulletSpeed == 0 ? 5.0f : mainScript.camSpeed * 2;

		thisTransform = gameObject.transform;
		initPos = thisTransform.position;
	}
	
	void Update () 
	{
		if(mainScript.scoreManager.gameState == GameState.GameRunning)
		{
			thisTransform.Translate(Vector3.right * bulletSpeed * Time.deltaTime);
			
			if(thisTransform.position.x >= initPos.x + 60)
				Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider _collider)
	{
		if(_collider.gameObject.CompareTag("Obstacle"))
			Destroy(gameObject);
	}
}
