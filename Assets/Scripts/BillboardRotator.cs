/*
 * Shows one width by height quad that turns every frame to face the object tagged MainCamera.
 * Start sets the object on the terrain, builds the quad around the local origin and looks up the
 * camera once; Update then sets the rotation, and does nothing if no camera was found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardRotator : MonoBehaviour {
	public Terrain terrain;
	
	public float width;
	public float height;
	
	Vector3[] vertices;
	int[] tri;
	Vector3[] normals;
	Vector2[] uv;
	
	GameObject mainCamera;
	
	void Start () {
		vertices = new Vector3[4];
		tri = new int[6];
		normals = new Vector3[4];
		uv = new Vector2[4];
	
		if (terrain) 
			transform.position = new Vector3(transform.position.x, terrain.SampleHeight(transform.position) + terrain.transform.position.y, transform.position.z);
		
		Billboard(0, Vector3.zero, width, height);
		
		Mesh mesh = new Mesh();
		// Vertices go in before triangles, as Unity checks triangle indices against the current
		// vertex count.
		mesh.vertices = vertices;
		mesh.triangles = tri;
		mesh.normals = normals;
		mesh.uv = uv;
		
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		mf.mesh = mesh;
		
		mainCamera = GameObject.FindWithTag("MainCamera");
		if(mainCamera == null){
			Debug.Log("Cannot find Main Camera");
		}
	}
	
	void Billboard(int nr, Vector3 position, float width, float height) {
		Vector3 vHeight = new Vector3(0, height, 0);
		Vector3 vWidth = new Vector3(width/2, 0 , 0);
		
		BillboardPlane(nr, position, vWidth, vHeight);
	}
	
	void BillboardPlane(int nr, Vector3 position, Vector3 vWidth, Vector3 vHeight) {
		int vertexIndex = nr * 4;
		int triIndex = nr * 6;
		
		// Corners are mirrored compared to the other billboard scripts (vertex 0 at +x), so the
		// same index pattern winds the other way, and normals point along +forward.
		vertices[vertexIndex] = position + vWidth;
		vertices[vertexIndex+1] = position - vWidth;
		vertices[vertexIndex+2] = position + vWidth + vHeight;
		vertices[vertexIndex+3] = position - vWidth + vHeight;
		
		tri[triIndex] = vertexIndex;
		tri[triIndex+1] = vertexIndex+2;
		tri[triIndex+2] = vertexIndex+1;
		
		tri[triIndex+3] = vertexIndex+2;
		tri[triIndex+4] = vertexIndex+3;
		tri[triIndex+5] = vertexIndex+1;
		
		normals[vertexIndex] = Vector3.forward;
		normals[vertexIndex+1] = Vector3.forward;
		normals[vertexIndex+2] = Vector3.forward;
		normals[vertexIndex+3] = Vector3.forward;
		
		uv[vertexIndex] = new Vector2(0, 0);
		uv[vertexIndex+1] = new Vector2(1, 0);
		uv[vertexIndex+2] = new Vector2(0, 1);
		uv[vertexIndex+3] = new Vector2(1, 1);
	}
	
	
	void Update () {
		if (mainCamera == null) return;
		// LookRotation points local z at the camera, so the quad also tilts when the camera is
		// above or below it.
		transform.rotation = Quaternion.LookRotation(mainCamera.transform.position - transform.position);
	}
}
