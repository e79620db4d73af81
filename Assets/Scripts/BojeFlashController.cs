/*
 * Blinks a flash object on for 0.05 seconds in every 0.55, with FlashOn and FlashOff invoking each
 * other. While the flash is on, Update turns it toward the main camera and scales it with
 * distance, from 2 close up to 8 at 120 units and beyond.
 */
using UnityEngine;

public class BojeFlashController : MonoBehaviour {

	public GameObject flash;

	private GameObject mainCamera;
	private bool active;

	// Use this for initialization
	void Start () 
	{
		mainCamera = GameObject.FindWithTag("MainCamera");
		if(mainCamera == null)
		{
			Debug.Log("Cannot find Main Camera");
		}

		FlashOn();
	}

	void Update()
	{
		if(active)
		{
			Vector3 dir = mainCamera.transform.position - flash.transform.position;
			flash.transform.rotation = Quaternion.LookRotation(dir);
			float scale =  Mathf.Clamp((dir.magnitude/20 +2),2,8);
			flash.transform.localScale = new Vector3(scale,scale,scale);
		}
	}

	void FlashOn()
	{
		active = true;
		flash.SetActive(true);
		Invoke("FlashOff", 0.05f);
	}

	void FlashOff()
	{
		active = false;
		flash.SetActive(false);
		Invoke("FlashOn", 0.5f);
	}
}
