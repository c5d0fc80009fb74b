/*
 * Minimal CharacterController jump: a grounded Jump press sets the upward speed to jumpHeight,
 * then gravity lowers it each frame before the move.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour 
{
	private CharacterController controller;
    private Vector3 direction;
	public float jumpHeight;
	public float gravity = 10.0f;

	void Start () 
	{
		controller = GetComponent<CharacterController>();	
	}

	void Update () 
	{
		if( controller.isGrounded && Input.GetButtonDown("Jump") )
        {
			direction.y = jumpHeight;
        }

        direction.y -= gravity * Time.deltaTime;
        controller.Move(direction * Time.deltaTime);
	}
}
