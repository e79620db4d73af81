/*
 * When a Player- or Boat-tagged object enters this trigger, calls CollisionDestroy(1) on its
 * BoatController, or logs if it has none.
 */
using UnityEngine;

public class DestroyByContact : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player" || other.tag == "Boat") {
			BoatController boatController = other.GetComponent<BoatController>();
			if (boatController == null) {
				Debug.Log("Cannot find 'BoatController' script");
				return;
			}
			Debug.Log("Collision Destroy");
			boatController.CollisionDestroy(1);
		}
	}
}
