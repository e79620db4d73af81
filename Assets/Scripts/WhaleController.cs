/*
 * Moves a whale in a repeating cycle around its starting point: pick a random target, swim to it,
 * stop and play its animation, then pick again 15 seconds later. Each step schedules the next with
 * Invoke, and the loop ends when the shared gameMode is 1.
 */
using UnityEngine;

public class WhaleController : MonoBehaviour 
{
	private Variables variables;

	public Vector2 area;
	private Vector2 posMain;
	private Vector2 posStart;
	public Vector2 posZiel;
	private float rotStart;
	private float rotZiel;
	private float distance;
	public float speed = 1;

	void Start () 
	{
		GameObject variablesObject = GameObject.FindWithTag ("Variables");
		if (variablesObject != null) {
			variables = variablesObject.GetComponent<Variables>();
		}
		if (variables == null) {
			Debug.Log("Cannot find 'Variables' script");
		}				
		// The fixed centre of the roaming area, with world z stored as y.
		posMain = new Vector2 (transform.position.x, transform.position.z);				
		WhaleTurn();
	}

	void WhaleDiveUp() 
	{
		rigidbody.velocity = Vector3.zero;
		animation.Play();
		Invoke ("WhaleTurn", 15);
	}
	
	void WhaleTurn()
	{
		if (variables.gameMode == 1) 
		{
			Destroy (gameObject);
		}		
		else 
		{
			posStart = new Vector2 (transform.position.x, transform.position.z);
			posZiel = new Vector2 (Random.Range (posMain.x - area.x/2, posMain.x + area.x/2), Random.Range (posMain.y - area.y/2, posMain.y + area.y/2));
			distance = Vector2.Distance (posStart, posZiel);

			Invoke("WhaleSwim", 1);
		}
	}

	void WhaleSwim ()
	{	
		// Unit direction in the XZ plane, scaled to speed.
		rigidbody.velocity = new Vector3((posZiel.x - posStart.x)/distance ,0,(posZiel.y - posStart.y)/distance)*speed;
		// Stops once the target should be reached, e.g. 10 units at speed 2 is 5 seconds.
		Invoke ("WhaleDiveUp", distance / speed);		
	}
}
