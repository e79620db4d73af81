/*
 * Builds a dome hall at Start, also in edit mode: a ring wall of radius radiusHorz from y 0 to
 * height, topped by rows whose radius shrinks with the cosine and whose height grows by radiusVert
 * times the sine of a vertical angle up to 90°, where the last row meets at the apex. The dome is
 * four quarter pieces with their own vertices, each written into its own block of the shared
 * arrays, and SegmentTri stitches each row to the one before it. A collider mesh, only a ring wall
 * of double height at half the horizontal resolution, is then built into the same arrays.
 */
using UnityEngine;

[ExecuteInEditMode]

public class ModelKugelhalle : MonoBehaviour {
	public int anzahlHorz = 40;
	public int anzahlVert = 20;
	public float radiusHorz = 100f;
	public float radiusVert = 45f;
	public float height = 5f;
	public float width = 15f;

	private Vector3 [] vertices;
	private int [] tri;
	private Vector2 [] uv;

	void Start () {
		ModelHalle ();
		ColliderHalle ();
	}
	
	// Kuppel erstellen
	void ModelHalle () {
		// Per quarter, anzahlHorz/4 + 1 vertices per row and anzahlVert/2 + 3 rows; the defaults
		// give 11 × 13 = 143 per quarter, 572 in all.
		int vertexTotal = (anzahlHorz / 4 + 1) * (anzahlVert / 2 + 3) * 4;
		// One strip fewer than rows, anzahlHorz/4 quads each: 10 × 12 × 2 × 4 = 960 triangles for
		// the defaults.
		int trisTotal = (anzahlHorz / 4) * (anzahlVert / 2 + 2) * 2 * 4; // * 2 für 2 Trianglse pro Fläche
		int indexVert = vertexTotal / 4; // Erster Vert vom 2. Quadrant
		// Index entries per quarter, a quarter of the triangles times 3: 720 for the defaults.
		int indexTri = trisTotal / 4 * 3; // 3 von 4 3-Ecken
		vertices = new Vector3 [vertexTotal];
		tri = new int [trisTotal * 3];
		uv = new Vector2 [vertexTotal];
		// The same quarter rotated by 0, 90, 180 and 270°; with anzahlHorz divisible by 4 each
		// spans exactly 90°.
		SegmentViertel (0f, 0, 0);
		SegmentViertel (90f, indexVert, indexTri);
		SegmentViertel (180f, indexVert * 2, indexTri * 2);
		SegmentViertel (270f, indexVert * 3, indexTri * 3);

		Mesh newMesh = new Mesh ();
		newMesh.vertices = vertices;
		newMesh.triangles = tri;
		newMesh.uv = uv;
		newMesh.RecalculateNormals();
		MeshFilter meshFilter = GetComponent <MeshFilter> ();
		meshFilter.mesh = newMesh;
	}
	
	// Viertel der Kuppel erstellen
	void SegmentViertel (float winkelStart, int indexVert, int indexTri) {
		Vector3 pos, a, c;
		float posWinkel;
		float horzWinkel = 360f / anzahlHorz;
		float vertWinkel = 180f / anzahlVert;
		float uvVert = 0f;
		// V step per full row gap; rows 3 to 5 split one gap 2/3 to 1/3, so V ends at 1. Defaults:
		// 0, 1/11, 2/11, 8/33, 3/11, then 4/11 up to 11/11.
		float uvVertStep = 1f / (anzahlVert / 2 + 1);
		// Insets in degrees at both ends of rows 1 to 3. Defaults: row 1 vertices at 4.5°, 9°, 18°
		// up to 81°, then 85.5°, leaving a 9° gap between neighbouring quarters (7° in row 3),
		// while rows 4 on meet.
		float etwas1 = 4.5f;
		float etwas2 = 4.5f;
		float etwas3 = 3.5f;

		// Reihe 1: Boden horizontal
		posWinkel = winkelStart;
		// Y rotation by θ turns (-r, y, 0) into (-r·cosθ, y, r·sinθ).
		a = new Vector3 (-radiusHorz, 0f, 0f);
		vertices [indexVert] = Quaternion.Euler (0f, posWinkel + etwas1, 0f) * a;
		uv [indexVert] = new Vector2 ((posWinkel + etwas1) / 360f, uvVert);
		for (int i = 0; i < anzahlHorz / 4; i++) {
			posWinkel += horzWinkel;
			// Only the first and last vertex move by the inset; the rest stay on the horzWinkel
			// grid.
			if (i == anzahlHorz / 4 - 1) {
				posWinkel -= etwas1;
			}
			vertices [indexVert + i + 1] = Quaternion.Euler (0f, posWinkel, 0f) * a;
			uv [indexVert + i + 1] = new Vector2 (posWinkel / 360f, uvVert);
		}
		uvVert += uvVertStep;
		
		// Reihe 2: Boden niedrig
		posWinkel = winkelStart;
		float posWinkelV = 0f; // vertikaler Winkel
		indexVert += anzahlHorz / 4 + 1;
		a = new Vector3 (-radiusHorz, height, 0f);
		vertices [indexVert] = Quaternion.Euler (0f, posWinkel + etwas2, 0f) * a;
		uv [indexVert] = new Vector2 ((posWinkel + etwas2) / 360f, uvVert);
		for (int i = 0; i < anzahlHorz / 4; i++) {
			posWinkel += horzWinkel;
			if (i == anzahlHorz / 4 - 1) {
				posWinkel -= etwas2;
			}
			vertices [indexVert + i + 1] = Quaternion.Euler (0f, posWinkel, 0f) * a;
			uv [indexVert + i + 1] = new Vector2 (posWinkel / 360f, uvVert);
			
			// indexVert + i - anzahlHorz/4 - 1 is the vertex one row lower; the quad becomes
			// triangles (lower, upper + 1, lower + 1) and (lower, upper, upper + 1).
			SegmentTri (indexTri + i * 6, indexVert + i - anzahlHorz / 4 - 1, indexVert + i);
		}
		indexTri += anzahlHorz / 4 * 6;
		uvVert += uvVertStep;
		
		// Reihe 3
		posWinkel = winkelStart;
		posWinkelV += vertWinkel;
		indexVert += anzahlHorz / 4 + 1;
		// Rotating both vectors by -θ about Z gives x = -radiusHorz·cosθ and y = radiusVert·sinθ;
		// a keeps that x and lifts y by height.
		pos = Quaternion.Euler (0f, 0f, -posWinkelV) * new Vector3 (-radiusHorz, 0f, 0f);
		c = Quaternion.Euler (0f, 0f, -posWinkelV) * new Vector3 (-radiusVert, 0f, 0f);
		a = new Vector3 (pos.x, c.y + height, 0f);
		vertices [indexVert] = Quaternion.Euler (0f, posWinkel + etwas3, 0f) * a;
		uv [indexVert] = new Vector2 ((posWinkel + etwas3) / 360f, uvVert);
		for (int i = 0; i < anzahlHorz / 4; i++) {
			posWinkel += horzWinkel;
			if (i == anzahlHorz / 4 - 1) {
				posWinkel -= etwas3;
			}
			vertices [indexVert + i + 1] = Quaternion.Euler (0f, posWinkel, 0f) * a;
			uv [indexVert + i + 1] = new Vector2 (posWinkel / 360f, uvVert);	
			
			SegmentTri (indexTri + i * 6, indexVert + i - anzahlHorz / 4 - 1, indexVert + i);
		}
		indexTri += anzahlHorz / 4 * 6;
		uvVert += uvVertStep / 3f * 2f;
		
		// Reihe 4
		posWinkel = winkelStart;
		// Rows 4 and 5 add 2/3 and 1/3 of vertWinkel, so row 5 sits at 2·vertWinkel, as evenly
		// spaced rows would.
		posWinkelV += vertWinkel / 3f * 2f;
		indexVert += anzahlHorz / 4 + 1;
		pos = Quaternion.Euler (0f, 0f, -posWinkelV) * new Vector3 (-radiusHorz, 0f, 0f);
		c = Quaternion.Euler (0f, 0f, -posWinkelV) * new Vector3 (-radiusVert, 0f, 0f);
		a = new Vector3 (pos.x, c.y + height, 0f);
		// No inset from here on, so each row spans exactly winkelStart to winkelStart + 90°.
		vertices [indexVert] = Quaternion.Euler (0f, posWinkel, 0f) * a;
		uv [indexVert] = new Vector2 (posWinkel / 360f, uvVert);
		for (int i = 0; i < anzahlHorz / 4; i++) {
			posWinkel += horzWinkel;
			vertices [indexVert + i + 1] = Quaternion.Euler (0f, posWinkel, 0f) * a;
			uv [indexVert + i + 1] = new Vector2 (posWinkel / 360f, uvVert);	
			
			SegmentTri (indexTri + i * 6, indexVert + i - anzahlHorz / 4 - 1, indexVert + i);
		}
		indexTri += anzahlHorz / 4 * 6;
		uvVert += uvVertStep / 3f;
		
		// Reihe 5
		posWinkel = winkelStart;
		posWinkelV += vertWinkel / 3f;
		indexVert += anzahlHorz / 4 + 1;
		pos = Quaternion.Euler (0f, 0f, -posWinkelV) * new Vector3 (-radiusHorz, 0f, 0f);
		c = Quaternion.Euler (0f, 0f, -posWinkelV) * new Vector3 (-radiusVert, 0f, 0f);
		a = new Vector3 (pos.x, c.y + height, 0f);
		vertices [indexVert] = Quaternion.Euler (0f, posWinkel, 0f) * a;
		uv [indexVert] = new Vector2 (posWinkel / 360f, uvVert);
		for (int i = 0; i < anzahlHorz / 4; i++) {
			posWinkel += horzWinkel;
			vertices [indexVert + i + 1] = Quaternion.Euler (0f, posWinkel, 0f) * a;
			uv [indexVert + i + 1] = new Vector2 (posWinkel / 360f, uvVert);

			SegmentTri (indexTri + i * 6, indexVert + i - anzahlHorz / 4 - 1, indexVert + i);
		}
		indexTri += anzahlHorz / 4 * 6;

		// Reihe 6 - anzahlVert
		for (int j = 2; j < anzahlVert / 2; j++) {
			uvVert += uvVertStep;
			posWinkel = winkelStart;
			posWinkelV += vertWinkel;
			indexVert += anzahlHorz / 4 + 1;
			pos = Quaternion.Euler (0f, 0f, -posWinkelV) * new Vector3 (-radiusHorz, 0f, 0f);
			c = Quaternion.Euler (0f, 0f, -posWinkelV) * new Vector3 (-radiusVert, 0f, 0f);
			a = new Vector3 (pos.x, c.y + height, 0f);
			vertices [indexVert] = Quaternion.Euler (0f, posWinkel, 0f) * a;
			uv [indexVert] = new Vector2 (posWinkel / 360f, uvVert);
			for (int i = 0; i < anzahlHorz / 4; i++) {
				posWinkel += horzWinkel;
				vertices [indexVert + i + 1] = Quaternion.Euler (0f, posWinkel, 0f) * a;
				uv [indexVert + i + 1] = new Vector2 (posWinkel / 360f, uvVert);
				
				SegmentTri (indexTri + i * 6, indexVert + i - anzahlHorz / 4 - 1, indexVert + i);
			}
			indexTri += anzahlHorz / 4 * 6;
		}
	}
	
	// zwei triangles erstellen: Block aus vier Vertices wird Fläche mit 2 Dreiecken
	void SegmentTri (int indexTri, int indexVert1, int indexVert2) {
		// Zahlenreihenfolge ist wichtig
		tri [indexTri] = indexVert1;
		tri [indexTri + 1] = indexVert2 + 1;
		tri [indexTri + 2] = indexVert1 + 1;
		tri [indexTri + 3] = indexVert1;
		tri [indexTri + 4] = indexVert2;
		tri [indexTri + 5] = indexVert2 + 1;
	}

	// Collider Kuppel erstellen
	void ColliderHalle () {
		// Two rows per quarter with anzahlHorz/8 quads and twice the angle step: the defaults give
		// 6 vertices per row, 48 in all.
		int anzVert = (anzahlHorz / 8 + 1) * 2 * 4;
		// anzahlHorz/2 quads of 2 triangles: 40 for the defaults, 30 index entries per quarter.
		int anzTri = (anzahlHorz / 2) * 2;
		int indexVert = anzVert / 4;
		int indexTri = anzTri / 4 * 3;
		vertices = new Vector3 [anzVert];
		tri = new int [anzTri * 3];
		// ModelHalle has already assigned its mesh before these calls overwrite vertices and tri.
		ColliderSegmentViertel (0f, 0, 0);
		ColliderSegmentViertel (90f, indexVert, indexTri);
		ColliderSegmentViertel (180f, indexVert * 2, indexTri * 2);
		ColliderSegmentViertel (270f, indexVert * 3, indexTri * 3);
		Mesh newMesh = new Mesh ();
		newMesh.vertices = vertices;
		newMesh.triangles = tri;
		MeshCollider meshCollider = GetComponent <MeshCollider> ();
		meshCollider.sharedMesh = newMesh;
	}

	// Collider-Viertelkreis erstellen
	void ColliderSegmentViertel (float winkelStart, int indexVert, int indexTri) {
		Vector3 a;
		float posWinkel;
		// Defaults: 18° steps, with row vertices at 4.5°, 18°, 36°, 54°, 72° and 85.5° of each
		// quarter, matching the visible floor insets.
		float horzWinkel = 360f / anzahlHorz * 2f;
		float etwas1 = 4.5f;
		float etwas2 = 4.5f;
		// Reihe 1: Boden
		posWinkel = winkelStart;
		a = new Vector3 (-radiusHorz, 0f, 0f);
		vertices [indexVert] = Quaternion.Euler (0f, posWinkel + etwas1, 0f) * a;
		for (int i = 0; i < anzahlHorz / 8; i++) {
			posWinkel += horzWinkel;
			if (i == anzahlHorz / 8 - 1) {
				posWinkel -= etwas1;
			}
			vertices [indexVert + i + 1] = Quaternion.Euler (0f, posWinkel, 0f) * a;
		}
		// Reihe 2: Decke
		posWinkel = winkelStart;
		indexVert += anzahlHorz / 8 + 1;
		// The collider ring rises to twice the visible wall height.
		a = new Vector3 (-radiusHorz, height * 2f, 0f);
		vertices [indexVert] = Quaternion.Euler (0f, posWinkel + etwas2, 0f) * a;
		for (int i = 0; i < anzahlHorz / 8; i++) {
			posWinkel += horzWinkel;
			if (i == anzahlHorz / 8 - 1) {
				posWinkel -= etwas2;
			}
			vertices [indexVert + i + 1] = Quaternion.Euler (0f, posWinkel, 0f) * a;
			// Reuses SegmentTri to join each ceiling vertex pair to the floor pair below.
			SegmentTri (indexTri + i * 6, indexVert + i - anzahlHorz / 8 - 1, indexVert + i);
		}
	}
}
