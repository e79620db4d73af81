/*
 * Plays the attached audio source at random intervals while the main camera is within maxDistance,
 * sometimes repeating it shortly afterwards. Start schedules BirdsSoundFirst, which queues itself
 * again on every call. Game mode 1 ends the chain because no further Invoke is queued.
 */
using UnityEngine;

public class BirdsSoundController : MonoBehaviour {

	private BirdsSoundController masterController;
	private Variables variables;
	private GameObject mainCamera;

	public float maxDistance;

	public float soundPeriodeMin;
	public float soundPeriodeMax;

	public float soundDoubleMin;
	public float soundDoubleMax;

	public float soundPitchMin;
	public float soundPitchMax;

	public float soundDoubleRandom;

	// Use this for initialization
	void Awake () 
	{
		GameObject variablesObject = GameObject.FindWithTag("Variables");
		if(variablesObject != null)
		{
			variables = variablesObject.GetComponent<Variables>();
		}
		if(variables == null)
		{
			Debug.Log("Cannot find 'Variables' script");
		}

		mainCamera = GameObject.FindWithTag("MainCamera");
		if(mainCamera == null)
		{
			Debug.Log("Cannot find Main Camera");
		}
	}
	
	void Start () 
	{
		// First call comes after a random delay between soundPeriodeMin and soundPeriodeMax.
		Invoke("BirdsSoundFirst", Random.Range(soundPeriodeMin,soundPeriodeMax));
	}

	void BirdsSoundFirst()
	{
		if(variables.gameMode != 1)
		{
			if(Vector3.Distance(transform.position, mainCamera.transform.position) < maxDistance)
			{
				audio.pitch = Random.Range(soundPitchMin,soundPitchMax);
				audio.Play();
				// With probability soundDoubleRandom, e.g. 0.3, a repeat follows after
				// soundDoubleMin to soundDoubleMax seconds and keeps the pitch set here.
				if(Random.Range(0f,1f) < soundDoubleRandom)
				{
					Invoke("BirdsSoundSecond", Random.Range(soundDoubleMin,soundDoubleMax));
				}
			}
			// Rescheduled even when the camera is too far away, so playback resumes once it comes
			// close.
			Invoke("BirdsSoundFirst", Random.Range(soundPeriodeMin,soundPeriodeMax));
		}
	}

	void BirdsSoundSecond()
	{
		if(variables.gameMode != 1)
		{
			audio.Play();
		}
	}
}
