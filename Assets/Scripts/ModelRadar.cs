/*
 * Builds, at Start in play mode, a flat 4.75 by 9.5 rectangle centred on the origin in the XZ
 * plane, facing up, with the whole texture stretched over it.
 */
using UnityEngine;

public class ModelRadar : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		float x = 4.75f;
		float y = 9.5f;
		
		// Fläche
		Vector3 [] vertices = new Vector3 [4];
		int [] tri = new int [6];
		Vector3 [] normals = new Vector3 [4];
		Vector2 [] uv = new Vector2 [4];
		
		// Eckpunkte
		Vector3 x1 = new Vector3 (x / 2f, 0f, 0f);
		Vector3 z1 = new Vector3 (0f, 0f, y / 2f);
		vertices [0] = -x1 - z1;
		vertices [1] = x1 - z1;
		vertices [2] = -x1 + z1;
		vertices [3] = x1 + z1;
		
		// Dreiecke
		tri [0] = 0;	tri [1] = 2;	tri [2] = 1;
		// Both triangles run clockwise seen from above, so they face the same way as the up
		// normals.
		tri [3] = 2;	tri [4] = 3;	tri [5] = 1;
		
		// normals == rechtwinklig zur Fläche
		normals [0] = Vector3.up;
		normals [1] = Vector3.up;
		normals [2] = Vector3.up;
		normals [3] = Vector3.up;
		
		// Koordinaten Textur von Vertices
		uv [0] = new Vector2 (0f, 0f);
		// Corners map to UV corners: (-x, -z) to (0, 0) and (+x, +z) to (1, 1).
		uv [1] = new Vector2 (1f, 0f);
		uv [2] = new Vector2 (0f, 1f);
		uv [3] = new Vector2 (1f, 1f);
		
		//Netz erstellen
		MeshFilter meshFilter = GetComponent <MeshFilter> ();
		Mesh newMesh = new Mesh();
		meshFilter.mesh = newMesh;
		newMesh.vertices = vertices;
		newMesh.triangles = tri;
		newMesh.normals = normals;
		newMesh.uv = uv;
	}
}
