using UnityEngine;

public class CaptureScreenshot : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Super-size factor 8 saves the image at eight times the screen resolution.
		Application.CaptureScreenshot("Screenshot.png",8);	
	}
}
