/*
 * Fades the attached renderer's material from transparent to opaque white. Alpha stays 0 for 1.2
 * seconds after Start, then rises linearly until 2.0 seconds, and is set to 1 once.
 */
using UnityEngine;

public class VideoEntertainment : MonoBehaviour {
	private float startzeit;
	private float alpha;
	private bool finished;
	private float color = 1;
	
	void Start () {
		Debug.Log("Start");
		startzeit = Time.time;
		renderer.material.color = new Color(color, color, color, alpha); // setzt Alpha-Wert			
	}
	
	
	void Update () {
		float zeit = Time.time - startzeit;
			
		if (zeit > 1.2f) {
			if (zeit < 2.0f) {
				// At 1.6 seconds, alpha = 0.4 / 0.8 = 0.5.
				alpha = (zeit - 1.2f) / .8f;
				renderer.material.color = new Color(color, color, color, alpha); // setzt Alpha-Wert			
			} else {
				if (finished != true) {
					alpha = 1;
					renderer.material.color = new Color(color, color, color, alpha); // setzt Alpha-Wert				
					finished = true;
				}
			}
		}			

	}		

	
}
