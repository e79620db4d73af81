/*
 * Builds, at Start in play mode, a flat arrow mesh within a 1 by 1 square in the XZ plane pointing
 * along +z: a triangular head from the tip at z = 0.5 to wings at x ±0.45, and a shaft 0.5 wide
 * down to z = -0.45 made of two triangles.
 */
using UnityEngine;

public class ModelNavigation : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
		// Größe
		float x = 1f;
		float y = 1f;
		
		// Fläche
		Vector3 [] vertices = new Vector3 [7];
		int [] tri = new int [9];
		Vector3 [] normals = new Vector3 [7];
		Vector2 [] uv = new Vector2 [7];
		
		// Eckpunkte
		Vector3 x1 = new Vector3 (x / 2f, 0f, 0f);
		Vector3 y1 = new Vector3 (0f, 0f, y / 2f);
		vertices [0] = y1;
		vertices [1] = 0.9f * -x1 + 0.1f * y1;
		vertices [2] = 0.5f * -x1 + 0.1f * y1;
		vertices [3] = 0.5f * -x1 - 0.9f * y1;
		vertices [4] = 0.5f * x1 - 0.9f * y1;
		vertices [5] = 0.5f * x1 + 0.1f * y1;
		vertices [6] = 0.9f * x1 + 0.1f * y1;
		
		// Dreiecke
		tri [0] = 0;	tri [1] = 6;	tri [2] = 1;
		// All three triangles run clockwise seen from above, matching the up normals.
		tri [3] = 2;	tri [4] = 4;	tri [5] = 3;
		tri [6] = 2;	tri [7] = 5;	tri [8] = 4;
		
		// normals == rechtwinklig zur Fläche
		normals [0] = Vector3.up;
		normals [1] = Vector3.up;
		normals [2] = Vector3.up;
		normals [3] = Vector3.up;
		normals [4] = Vector3.up;
		normals [5] = Vector3.up;
		normals [6] = Vector3.up;
		
		// Koordinaten Textur von Vertices
		uv [0] = new Vector2 (0.5f, 1f);
		// UVs place the outline in the unit square with the tip at (0.5, 1); they only approximate
		// x + 0.5, since the wing at x -0.45 maps to u 0.
		uv [1] = new Vector2 (0f, 0.5f);
		uv [2] = new Vector2 (0.25f, 0.5f);
		uv [3] = new Vector2 (0.25f, 0f);
		uv [4] = new Vector2 (0.75f, 0f);
		uv [5] = new Vector2 (0.75f, 0.5f);
		uv [6] = new Vector2 (1f, 0.5f);
		
		//Netz erstellen
		MeshFilter meshFilter = GetComponent <MeshFilter> ();
		Mesh newMesh = new Mesh();
		// Mesh is a reference type, so the data set after this assignment still reaches the
		// filter.
		meshFilter.mesh = newMesh;
		newMesh.vertices = vertices;
		newMesh.triangles = tri;
		newMesh.normals = normals;
		newMesh.uv = uv;
	}
}
