/*
 * Keeps the screen from sleeping, plays the logo animation and loads the Intro scene after 2.1
 * seconds.
 */
using UnityEngine;

public class Starter : MonoBehaviour {
	public GameObject animation;

	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		this.Logo();
		Invoke ("Load", 2.1F);
	}

	void Logo() {
		animation.SetActive (true);
		animation.animation.Play ("WS net");
	}

	void Load() {
		Application.LoadLevel ("Intro");
	}
}
