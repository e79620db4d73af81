/*
 * Once at start, randomly flattens the vertices of the object's mesh that lie deeper than
 * stauchpunkt below its origin.
 */
using UnityEngine;

public class MeshDistort : MonoBehaviour {
	public float stauchpunkt = 2.0f;

	// Use this for initialization
	void Start () {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;
		float depth, height;

		Debug.Log(vertices.Length);
		for (int i = 0; i < vertices.Length; i++) {
			if (-vertices[i].y > stauchpunkt) {
				height = -vertices[i].y - stauchpunkt;
				// The excess depth shrinks by the factor 1-1/r, with r from 1 to 2, so y -4 with
				// stauchpunkt 2 ends between -2 and -3.
				depth = -vertices[i].y - (height / Random.Range(1f, 2f));
				vertices[i] = new Vector3(vertices[i].x, -depth, vertices[i].z);
			}
		}
		mesh.vertices = vertices; 
	}
	
	// Update is called once per frame
	void Update () {
	}
}
