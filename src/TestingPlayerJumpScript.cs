/*
 * Debug panel that shows PlayerScript's jumpHeight and gravity and changes each by one per button
 * call. Each call refreshes the matching label, and the new value applies on the next jump or
 * frame.
 */
using UnityEngine;

public class TestingPlayerJumpScript : MonoBehaviour 
{
	public UILabel jumpValue;
	public UILabel gravityValue;
	
	public PlayerScript playerScript;
	
	void Start () 
	{
		jumpValue.text = playerScript.jumpHeight.ToString();
		gravityValue.text = playerScript.gravity.ToString();
	}
	
	public void IncreaseJumpValue()
	{
		playerScript.jumpHeight++;
		jumpValue.text = playerScript.jumpHeight.ToString();
	}
	
	public void DecreaseJumpValue()
	{
		playerScript.jumpHeight--;
		jumpValue.text = playerScript.jumpHeight.ToString();
	}
	
	public void IncreaseGravity()
	{
		playerScript.gravity++;
		gravityValue.text = playerScript.gravity.ToString();
	}
	
	public void DecreaseGravity()
	{
		playerScript.gravity--;
		gravityValue.text = playerScript.gravity.ToString();
	}
}
