/*
 * Flies the main camera freely from InputController axes. It records the camera's pose in Start
 * and restores it in Exit before destroying its own object. Axes 0 and 1 move sideways and up,
 * half the difference of axes 5 and 6 moves forward, and axes 3, 2 and 4 rotate about x, y and z.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour 
{
	private InputController inputController;
	private GameObject mainCamera;

	private Vector3 cameraPosition;
	private Quaternion cameraRotation;

	private float speedMove = 0.5f;
	private float speedRotation = 1f;

	void Awake()
	{
		GameObject go = GameObject.FindWithTag("InputController");
		if(go != null)
		{
			inputController = go.GetComponent<InputController>();
		}
		if(inputController == null)
		{
			Debug.Log("Cannot find 'InputController' script");
		}

		mainCamera = GameObject.FindWithTag("MainCamera");
		if(mainCamera == null)
		{
			Debug.Log("Cannot find Main Camera");
		}
	}

	void Start()
	{
		cameraPosition = mainCamera.transform.position;
		cameraRotation = mainCamera.transform.rotation;
	}

	void Update()
	{
		// Movement is given in the camera's local frame, 0.5 per unit of axis per frame, with no
		// scaling by frame time.
		Vector3 directionMove = new Vector3(inputController.GetAxis(0) , inputController.GetAxis(1) , (inputController.GetAxis(5) - inputController.GetAxis(6) )/2f)* speedMove;
		Vector3 directionRotate = new Vector3(inputController.GetAxis(3) , inputController.GetAxis(2), inputController.GetAxis(4) ) * speedRotation;
		// Rotation is applied first, so the move uses the new heading.
		mainCamera.transform.Rotate(directionRotate);
		mainCamera.transform.position += mainCamera.transform.TransformDirection(directionMove);
	}

	public void Exit()
	{
		mainCamera.transform.position = cameraPosition;
		mainCamera.transform.rotation = cameraRotation;
		Destroy(gameObject);
	}

}
