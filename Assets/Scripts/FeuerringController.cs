/*
 * Runs the same timed flare cycle as the torch controller, but on this object's own particle
 * system and ramping only its start size. It plays this object's audio when a flare starts from
 * idle.
 */
using UnityEngine;

public class FeuerringController : MonoBehaviour {
	public float sizeHigh = 2;
	public float sizeLow = 0.1f;
	public float durationBurnStart;
	public float durationBurnActive;
	public float durationBurnStop;

	private int burnMode;
	private float timeEvent;
	private float size;
	private float sizeStepUp;
	private float sizeStepDown;
	public bool trigger;
	
	
	void Start () {
		size = sizeLow;
		// Example: sizeLow 0.1, sizeHigh 2 and durationBurnStart 2 grow the size by 0.95 per
		// second.
		sizeStepUp = (sizeHigh - sizeLow) / durationBurnStart;
		sizeStepDown = (sizeHigh - sizeLow) / durationBurnStop;
		particleSystem.startSize = size;
	}
	
	void Update () {
		// Holding the flag keeps restarting phase 1 each frame.
		if(trigger) {
			burnMode = 1;
			timeEvent = Time.time + durationBurnStart;
		}
		
		switch(burnMode) {
		case 1: // particle size up
			size += sizeStepUp * Time.deltaTime;
			size = Mathf.Clamp(size, sizeLow, sizeHigh);
			if(Time.time > timeEvent) {
				size = sizeHigh;
				burnMode = 2;
				timeEvent = Time.time + durationBurnActive;
			}
			particleSystem.startSize = size;
			break;
		case 2: // burn mode
			if(Time.time > timeEvent) {
				burnMode = 3;
				timeEvent = Time.time + durationBurnStop;
			}
			break;
		case 3: // particle size down
			size -= sizeStepDown * Time.deltaTime;
			size = Mathf.Clamp(size, sizeLow, sizeHigh);
			if(Time.time > timeEvent) {
				size = sizeLow;
				burnMode = 0;
			}
			particleSystem.startSize = size;
			break;
		};
	}
	
	void OnTriggerEnter(Collider other) {
		// Sound plays only when starting from idle; a hit during a flare only restarts the ramp.
		if(burnMode == 0) audio.Play();
		burnMode = 1;
		timeEvent = Time.time + durationBurnStart;
	}
}
