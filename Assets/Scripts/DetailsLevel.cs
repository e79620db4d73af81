/*
 * Destroys this object on load when the saved detail level, which defaults to 2, is below
 * detailsLevelMin.
 */
using UnityEngine;

public class DetailsLevel : MonoBehaviour {
	public int detailsLevelMin;

	void Awake () {
		int level = PlayerPrefs.GetInt("DetailsLevel", 2);
		if(level < detailsLevelMin)
			Destroy(gameObject);
	}
}
