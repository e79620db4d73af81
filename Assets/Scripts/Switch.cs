/*
 * Trigger zone: while an object tagged Player is inside, switchStatus is true; for switchNr 1 it
 * also shows gameObject2 and hides gameObject1, reversing on exit, and Start hides gameObject2
 * first. Other numbers only set the flag.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
	public int switchNr;
	public bool switchStatus = false;

	public GameObject gameObject1;
	public GameObject gameObject2;


	void Start() {
		switch (switchNr) {
		case 1:
			gameObject2.SetActive(false);
			break;
		default:
			break;
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.tag=="Player") {
			Debug.Log ("Switch Nr. " + switchNr + " ein");
			switchStatus = true;
			switch (switchNr) {
			case 1:
				gameObject1.SetActive(false);
				gameObject2.SetActive(true);
				break;
			default:
				break;
			}
		}
	}
	
	void OnTriggerExit (Collider other) {
		if (other.tag=="Player"){
			Debug.Log ("Switch Nr. " + switchNr + " aus");
			switchStatus = false;
			switch (switchNr) {
			case 1:
				gameObject1.SetActive(true);
				gameObject2.SetActive(false);
				break;
			default:
				break;
			}
		}
	}
}
