/*
 * Recycles a platform segment. Once it falls platformOffset behind the camera, it jumps forward to
 * platformOffset times the shared segment count, asks MainScript to spawn objects at its child,
 * and swaps the active mesh when the platform mode changes.
 */
using UnityEngine;

public class EnvironmentDestroyer : MonoBehaviour 
{
	public Transform myCam;
	public MainScript ms;
	
	public bool canScale;
	
	private float platformOffset = 51.6355f;
	private Transform childTransform;
	public GameObject[] pfMeshes;
	public int pfMeshIdx;
	
	void Start () 
	{
		ms = GameObject.Find("GameManager").GetComponent<MainScript>();
		childTransform = transform.GetChild(0);
		
		pfMeshIdx = ms.platformMode;
		
		pfMeshes[pfMeshIdx].SetActiveRecursively(true);
	}
	
	void Update () 
	{
		if(gameObject.transform.position.x < myCam.position.x - platformOffset)
		{
			ResetPosition();
		}
	}
	
	void ResetPosition()
	{
		transform.position = new Vector3( (platformOffset) * ms.numPFGenerated, 0, transform.position.z );
		GenerateObstacles();
		
		// PlatformChange is evaluated first, so it increments the shared count on every reset; the
		// index check also catches mode changes that another segment triggered.
		if(ms.PlatformChange() || pfMeshIdx != ms.platformMode)
		{
			int oldMeshIdx = pfMeshIdx;
			pfMeshIdx = ms.platformMode;
			
			pfMeshes[oldMeshIdx].SetActiveRecursively(false);
			pfMeshes[pfMeshIdx].SetActiveRecursively(true);
		}
	}
	
	void GenerateObstacles()
	{
		ms.SpawnObjectsInWorld(childTransform.position);
	}
}
