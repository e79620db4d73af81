/*
 * Drives three torch particle systems through a timed flare cycle. Entering the trigger, or the
 * public trigger flag, ramps size, speed and emission from low to high over durationBurnStart. The
 * values then hold for durationBurnActive and ramp back down over durationBurnStop to idle. Start
 * turns the ranges into per-second rates so each ramp spans its duration, and FackelConfiguration
 * pushes the current values to all three systems. Sound plays only when a flare starts from idle.
 */
using UnityEngine;

public class FackelController : MonoBehaviour {
	public GameObject fackel1;
	public GameObject fackel2;
	public GameObject fackel3;
	public float sizeHigh = 2;
	public float sizeLow = 0.75f;
	public float speedHigh = 15;
	public float speedLow = 3;
	public float emissionHigh = 75;
	public float emissionLow = 10;
	public float durationBurnStart;
	public float durationBurnActive;
	public float durationBurnStop;

	/// <summary>
	/// Phases: 0 idle, 1 ramp up, 2 hold, 3 ramp down.
	/// </summary>
	private int burnMode;
	private float timeEvent;
	private float size;
	private float sizeStepUp;
	private float sizeStepDown;
	private float speed;
	private float speedStepUp;
	private float speedStepDown;
	private float emission;
	private float emissionStepUp;
	private float emissionStepDown;
	public bool trigger;
	
	
	void Start () {
		size = sizeLow;
		// The durations must be nonzero. For example, sizeLow 0.75, sizeHigh 2 and
		// durationBurnStart 0.5 give 2.5 per second.
		sizeStepUp = (sizeHigh - sizeLow) / durationBurnStart;
		sizeStepDown = (sizeHigh - sizeLow) / durationBurnStop;
		speed = speedLow;
		speedStepUp = (speedHigh - speedLow) / durationBurnStart;
		speedStepDown = (speedHigh - speedLow) / durationBurnStop;
		emission = emissionLow;
		emissionStepUp = (emissionHigh - emissionLow) / durationBurnStart;
		emissionStepDown = (emissionHigh - emissionLow) / durationBurnStop;
		FackelConfiguration();
	}
	
	void Update () {
		// While the flag stays set, phase 1 restarts every frame and timeEvent keeps moving ahead,
		// so the flare stays in its ramp-up phase.
		if(trigger) {
			burnMode = 1;
			timeEvent = Time.time + durationBurnStart;
		}
		
		switch(burnMode) {
		case 1: // particle size up
			size += sizeStepUp * Time.deltaTime;
			size = Mathf.Clamp(size, sizeLow, sizeHigh);
			speed += speedStepUp * Time.deltaTime;
			speed = Mathf.Clamp(speed, speedLow, speedHigh);
			emission += emissionStepUp * Time.deltaTime;
			emission = Mathf.Clamp(emission, emissionLow, emissionHigh);
			if(Time.time > timeEvent) {
				// Only size is snapped to its target here; speed and emission keep their clamped
				// ramp values.
				size = sizeHigh;
				burnMode = 2;
				timeEvent = Time.time + durationBurnActive;
			}
			FackelConfiguration();
			break;
		// Values do not change in this phase, so the particle systems are not updated.
		case 2: // burn mode
			if(Time.time > timeEvent) {
				burnMode = 3;
				timeEvent = Time.time + durationBurnStop;
			}
			break;
		case 3: // particle size down
			size -= sizeStepDown * Time.deltaTime;
			size = Mathf.Clamp(size, sizeLow, sizeHigh);
			speed -= speedStepDown * Time.deltaTime;
			speed = Mathf.Clamp(speed, speedLow, speedHigh);			
			emission -= emissionStepDown * Time.deltaTime;
			emission = Mathf.Clamp(emission, emissionLow, emissionHigh);
			if(Time.time > timeEvent) {
				size = sizeLow;
				burnMode = 0;
			}
			FackelConfiguration();
			break;
		};
	}
	
	void OnTriggerEnter(Collider other) {
		// Re-entering mid-flare restarts the ramp from the current values without replaying the
		// sound.
		if(burnMode == 0)
			FackelAudio();
		burnMode = 1;
		timeEvent = Time.time + durationBurnStart;
	}
	
	private void FackelConfiguration() {
		fackel1.particleSystem.startSize = size;
		fackel2.particleSystem.startSize = size;
		fackel3.particleSystem.startSize = size;
		fackel1.particleSystem.startSpeed = speed;
		fackel2.particleSystem.startSpeed = speed;
		fackel3.particleSystem.startSpeed = speed;
		fackel1.particleSystem.emissionRate = emission;
		fackel2.particleSystem.emissionRate = emission;
		fackel3.particleSystem.emissionRate = emission;
	}
	
	private void FackelAudio() {
		fackel1.audio.Play();
		fackel2.audio.Play();
		fackel3.audio.Play();
	}
}
