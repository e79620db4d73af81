/*
 * Moves this object toward negative X at start by two units per level read from Variables; level 3
 * shifts x from 10 to 4.
 */
using UnityEngine;

public class PositionByLevel : MonoBehaviour {
	private Variables variables;

	void Start () {
		GameObject variablesObject = GameObject.FindWithTag ("Variables");
		if (variablesObject != null) {
			variables = variablesObject.GetComponent <Variables>();
		}
		if (variables == null) {
			Debug.Log ("Cannot find 'Variables' script");
		}

		this.transform.position = new Vector3 (this.transform.position.x - (variables.level * 2f), this.transform.position.y, this.transform.position.z);
	}
}
