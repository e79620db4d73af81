/*
 * Widens a line renderer with camera distance, linearly from minSize at zero distance to maxSize
 * at switchDistance, and holds maxSize beyond that.
 */
using UnityEngine;

public class BojeLaserController : MonoBehaviour 
{

	public float switchDistance = 50f;
	public float minSize = 0.01f;
	public float maxSize = 0.1f;
	
	private GameObject mainCamera;
	private LineRenderer lineRenderer;
	private float faktor;
	private float size;


	// Use this for initialization
	void Start () {
		mainCamera = GameObject.FindWithTag("MainCamera");
		if(mainCamera == null)
		{
			Debug.Log("Cannot find Main Camera");
		}
		lineRenderer = GetComponent<LineRenderer>();
		// Width gained per unit of distance, e.g. (0.1-0.01)/50 = 0.0018.
		faktor = (maxSize-minSize)/switchDistance;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float dist = Vector3.Distance(mainCamera.transform.position, transform.position);
		if(dist < switchDistance)
		{
			size = dist * faktor + minSize;
			lineRenderer.SetWidth(size,size);
		}
		else
		if(size != maxSize)
		{
			size = maxSize;
			lineRenderer.SetWidth(size,size);
		}
	}
}
