/*
 * Builds a flat wall in the XY plane at z = 0, from 0 to widthTotal and 0 to heightTotal, with one
 * arched opening per entry of positionX. Start splits the width into panels, one per opening, each
 * reaching halfway to its neighbours or to the wall ends, and Eingang fills each panel around its
 * opening. The indexVert and indexTri fields advance one panel per call, and Dreieck adds
 * indexVert to local vertex numbers, so panel code needs no offsets. heightBogen and width need at
 * least as many entries as positionX.
 */
using UnityEngine;

[ExecuteInEditMode]

public class ModelKanalWand : MonoBehaviour {
	public float heightTotal;
	public float widthTotal;
	public float[] positionX;
	public float[] heightBogen;
	public float[] width;
	
	// Fläche
	private Vector3[] vertices;
	private int[] tri;
	private Vector3[] normals;
	private Vector2[] uv;

	// veränderliche Parameter
	private int indexVert;
	private int indexTri;
	/// <summary>
	/// Per-panel counts; every array holds one block per opening.
	/// </summary>
	private int anzVert = 17;
	private int anzTri = 12;

	void Start () {
		float width1, width2;
		int anzEinstiege = positionX.Length;
		vertices = new Vector3[anzVert * anzEinstiege];
		tri = new int [anzTri * 3 * anzEinstiege];
		normals = new Vector3 [anzVert * anzEinstiege];
		uv = new Vector2 [anzVert * anzEinstiege];
		for (int n = 0; n < anzEinstiege; n++) {
			// Example: positionX {10, 30} on a 50-wide wall gives panel 0 from 0 to 20 and panel 1
			// from 20 to 50.
			if (n == 0) {
				width1 = positionX [n];
			} else {
				width1 = (positionX [n] - positionX [n - 1]) / 2f;
			}
			if (n == anzEinstiege - 1) {
				width2 = widthTotal - positionX [n];
			} else {
				width2 = (positionX [n + 1] - positionX [n]) / 2f;
			}
			// Half of width[n] is the arch radius, so width[n] is the opening's full width.
			Eingang (positionX [n], heightBogen [n], width [n] / 2f, width1, width2);
		}
		Mesh newMesh = new Mesh ();
		newMesh.vertices = vertices;
		newMesh.triangles = tri;
		newMesh.normals = normals;
		newMesh.uv = uv;
		MeshFilter meshFilter = GetComponent <MeshFilter> ();
		meshFilter.mesh = newMesh;
	}
	
	void Eingang (float positionX, float heightBogen, float radius, float width1, float width2) {

		// Winkel
		Vector3 pos1 = new Vector3 (0f, heightBogen, 0f)
			+ Quaternion.Euler (0f, 0f, -45f) * new Vector3 (0f, radius, 0f);
		// The arch point 45° from the top, at (0.707·r, heightBogen + 0.707·r); the arch is drawn
		// as four straight edges through vertices 5, 7, 8, 9 and 11.
		float y1 = pos1.y;
		float x1 = pos1.x;

		// Vertices
		Punkt (indexVert,		positionX - width1,	0f);
		Punkt (indexVert + 1,	positionX - width1,	y1);
		Punkt (indexVert + 2,	positionX - width1,	heightBogen + radius);
		Punkt (indexVert + 3,	positionX - width1,	heightTotal);
		Punkt (indexVert + 4,	positionX - radius,	0f);
		Punkt (indexVert + 5,	positionX - radius,	heightBogen);
		Punkt (indexVert + 6,	positionX - radius,	y1);
		Punkt (indexVert + 7,	positionX - x1,		y1);
		Punkt (indexVert + 8,	positionX,			heightBogen + radius);
		Punkt (indexVert + 9,	positionX + x1,		y1);
		Punkt (indexVert + 10,	positionX + radius,	y1);
		Punkt (indexVert + 11,	positionX + radius,	heightBogen);
		Punkt (indexVert + 12,	positionX + radius,	0f);
		Punkt (indexVert + 13,	positionX + width2,	0f);
		Punkt (indexVert + 14,	positionX + width2,	y1);
		Punkt (indexVert + 15,	positionX + width2,	heightBogen + radius);
		Punkt (indexVert + 16,	positionX + width2,	heightTotal);
		
		// Dreiecke
		Dreieck (indexTri, 		0, 1, 4);
		// Every triangle runs clockwise seen from -z, the side the normals face; nothing covers x
		// ± radius below the arch, which leaves the opening.
		Dreieck (indexTri + 1, 	1, 6, 4);
		Dreieck (indexTri + 2, 	5, 6, 7);
		Dreieck (indexTri + 3, 	1, 2, 7);
		Dreieck (indexTri + 4, 	2, 8, 7);
		Dreieck (indexTri + 5, 	2, 3, 16);
		Dreieck (indexTri + 6, 	2, 16, 15);
		Dreieck (indexTri + 7, 	8, 15, 9);
		Dreieck (indexTri + 8, 	9, 15, 14);
		Dreieck (indexTri + 9, 	9, 10, 11);
		Dreieck (indexTri + 10, 10, 14, 12);
		Dreieck (indexTri + 11, 12, 14, 13);

		// Nächster Eingang
		indexVert += anzVert;
		indexTri += anzTri;
	}
	
	// Punkt auf der xy-Ebene
	void Punkt (int nr, float x, float y) {
		Vector3 punkt = new Vector3 (x, y, 0f);
		vertices [nr] = punkt;
		normals [nr] = - Vector3.forward;
		// UVs scale by the whole wall, so one texture runs on across panels; x 20 on a 50-wide
		// wall gives u 0.4.
		uv [nr] = new Vector2 (punkt.x / widthTotal, punkt.y / heightTotal);
	}
	
	// Dreieck, nr * 3 ist Position im tri-Array
	void Dreieck (int nr, int vert1, int vert2, int vert3) {
		// nr counts triangles, so panel 1's first triangle, nr 12, starts at index 36.
		int indexTri = nr * 3;
		tri [indexTri] = indexVert + vert1;
		tri [indexTri + 1] = indexVert + vert2;
		tri [indexTri + 2] = indexVert + vert3;
	}
}
