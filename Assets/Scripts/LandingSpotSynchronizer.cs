/*
 * Moves this object to the position of the object tagged "Player" each frame, searching for that
 * object again while none is found.
 */
using UnityEngine;

public class LandingSpotSynchronizer : MonoBehaviour
{
	GameObject boatPlayer;

	void Update ()
	{
		if(boatPlayer) {
			transform.position = boatPlayer.transform.position;
		} else {
			boatPlayer = GameObject.FindWithTag ("Player");
		}
	
	}
}
