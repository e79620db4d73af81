/*
 * Fades a crowd sound between volumeLow and volumeHigh in a cycle of quiet, rising, loud and
 * falling stages. Any trigger collider or the trigger flag starts the cycle. Photo-flash objects
 * switch on at random, with odds tied to the current volume.
 */
using UnityEngine;

public class AudienceController: MonoBehaviour {
	//Lautstaerke
	private float volume;
	public float volumeHigh = 1;
	public float volumeLow = 0.1f;
	private float volumeStepUp;
	private float volumeStepDown;
	//Ereigniszeiten
	private int soundMode; //0: leise, 1: laut machen, 2: laut, 3: leise machen
	public float durationSoundStart;
	public float durationSoundActive;
	public float durationSoundStop;
	private float timeEvent;
	//Fotoblitze
	public GameObject[] fotoblitz;
	private bool fotoblitzActive = false;
	//Trigger
	public bool trigger;
	
	void Start () {
		volume = volumeLow;
		// These are rates per second, so each fade lasts its duration; for example, high 1, low
		// 0.1 and a 3 s start give 0.3 per second.
		volumeStepUp = (volumeHigh - volumeLow) / durationSoundStart;
		volumeStepDown = (volumeHigh - volumeLow) / durationSoundStop;
		audio.volume = volume;
	}
	
	void Update () {
		// While the flag is set, the rising stage restarts every frame and its end time keeps
		// moving, so the volume climbs and holds at the clamp.
		if (trigger) {
			soundMode = 1;
			timeEvent = Time.time + durationSoundStart;
		}
		switch (soundMode) {
			case 0:
				Fotoblitze(0);
				break;
			case 1:
				volume = Mathf.Clamp(volume + volumeStepUp * Time.deltaTime, volumeLow, volumeHigh);
				if (Time.time > timeEvent) {
					volume = volumeHigh;
					soundMode = 2;
					timeEvent = Time.time + durationSoundActive;
				}
				audio.volume = volume;
				Fotoblitze(volume);
				break;
			case 2:
				if (Time.time > timeEvent) {
					soundMode = 3;
					timeEvent = Time.time + durationSoundStop;
				}
				Fotoblitze(volume);
				break;
			case 3:
				volume = Mathf.Clamp(volume - volumeStepDown * Time.deltaTime, volumeLow, volumeHigh);
				if (Time.time > timeEvent) {
					volume = volumeLow;
					soundMode = 0;
				}
				audio.volume = volume;
				Fotoblitze(volume);
				break;
		}
	}
	
	void Fotoblitze(float intensity) {
		if (fotoblitz.Length > 0) {
			if (intensity > 0) {
				for (int i = 0; i < fotoblitz.Length; i++) {
					// Each flash appears with chance intensity / 1.5 (about 2 in 3 at volume 1)
					// and faces a random yaw.
					if (Random.Range(0, 1.5f) < intensity) {
						fotoblitz[i].transform.rotation = Quaternion.Euler(0, Random.Range(0, 360f), 0);
						fotoblitz[i].SetActive(true);
					} else {
						fotoblitz[i].SetActive(false);
					}
				}
				fotoblitzActive = true;
			} else if (fotoblitzActive) {
				for (int i = 0; i < fotoblitz.Length; i++) {
					fotoblitz[i].SetActive(false);
				}
				fotoblitzActive = false;
			}
		}
	}
	
	void OnTriggerEnter (Collider other) {
 		soundMode = 1;
 		timeEvent = Time.time + durationSoundStart;
 	}
}
