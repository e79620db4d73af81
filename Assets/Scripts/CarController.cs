/*
 * Launches a rigidbody at a set velocity and moves it back to position whenever it crosses a
 * trigger line on x or y. A control value of 1 fires when the coordinate exceeds the trigger, -1
 * when it falls below it, and any other value disables that axis.
 */
using UnityEngine;

public class CarController : MonoBehaviour {

	public Vector3 speed;
	public Vector3 position;
	
	public int controlX;
	public int controlY;
	public float triggerX;
	public float triggerY;
	
	// Use this for initialization
	void Start () 
	{
		rigidbody.velocity = speed;
	}
	
	void Update () 
	{
		if(controlX == 1)
		{
			if(transform.position.x > triggerX)
			{
				Restart();
			}
		}
		if(controlY == 1)
		{
			if(transform.position.y > triggerY)
			{
				Restart();
			}
		}
		if(controlX == -1)
		{
			if(transform.position.x < triggerX)
			{
				Restart();
			}
		}
		if(controlY == -1)
		{
			if(transform.position.y < triggerY)
			{
				Restart();
			}
		}
	}
	
	void Restart()
	{
		// Only the position resets; the rigidbody keeps its velocity, so the object repeats the
		// same path.
		transform.position = position;
	}
}
