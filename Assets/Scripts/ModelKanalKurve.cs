/*
 * Builds a curved channel as a render mesh and a collider mesh at Start, also in edit mode. Both
 * builders lay cross-section profiles along a path, in this order: one at z = -length1, one at the
 * origin offset by -radius in x, evenly spaced profiles turning about the Y axis through the arc
 * angle bogen, and, only when bogen is 90, one moved length2 along +x. Each new profile is
 * stitched to the one before it, so profiles must be written in path order. The two builders share
 * the fields segment, anzVertices, vertices and tri, and each resets them first, so ModelKurve
 * completes before ColliderKurve starts.
 */
using UnityEngine;

[ExecuteInEditMode]

public class ModelKanalKurve : MonoBehaviour {
	/// <summary>
	/// The visible mesh gets anzahl strips of triangles with anzahl - 2 profiles on the arc, so
	/// anzahl must exceed 2 for a finite U step.
	/// </summary>
	public int anzahl;
	public float length1;
	public float length2;
	public float height;
	public float width;
	/// <summary>
	/// Centerline radius of the arc; the floor runs from radius - width/2 to radius + width/2
	/// around the origin.
	/// </summary>
	public float radius;

	/// <summary>
	/// Per-profile vertex and triangle counts, set by whichever builder runs: 15 and 28 for the
	/// mesh, 4 and 4 for the collider.
	/// </summary>
	private int anzVertices;
	private int anzTri;
	private int anzSegmente; // für den Collider
	/// <summary>
	/// Index of the next profile to write; Segment and ColliderSegment derive their array offsets
	/// from it and then increment it.
	/// </summary>
	private int segment;
	/// <summary>
	/// U coordinate for the next profile; Segment adds uvXstep after each one.
	/// </summary>
	private float uvX;
    private float uvXstep;
	
	private Vector3[] vertices;
	private int[] tri;
	private Vector2[] uv;

	/// <summary>
	/// Arc angle in degrees; profiles turn from the -x axis toward +z.
	/// </summary>
	public float bogen = 90f;

	void Start () {
		ModelKurve ();
		ColliderKurve ();
	}

	void ModelKurve () {
		Vector3 position1, position2;
        // Example: radius 10 and bogen 90 give 1.5708 × 10 / 90 × 90 = 15.708.
        float bogenLength = 1.5708f * radius / 90f * bogen; // Länge des Bogens
        float totalLength = bogenLength + length1 + length2;
        // Scales path length to U so the whole path spans Round(totalLength/25)/40 in U. Example:
        // totalLength 100 gives 4/40/100 = 0.001 per unit, so U runs 0 to 0.1. Below 12.5 the
        // rounding yields 0 and every U is 0.
        float factor = Mathf.Round (totalLength / 25f) / 40f / totalLength;
        float uvLength1 = length1 * factor;
        float uvLength2 = length2 * factor;
        // The numerator equals bogenLength, split into one U step per arc profile.
        uvXstep = (totalLength - length1 - length2) / (anzahl - 2f) * factor;
		segment = 0;
		anzVertices = 15;
		anzTri = 28;
		// Exactly anzahl + 1 profile blocks, the count written when the end profile is added.
		int vertexTotal = (anzVertices * anzahl) + anzVertices; // aus Faulheit minimal zu viele vertices
		vertices = new Vector3[vertexTotal];
		// The first profile adds no triangles; each later profile fills the strip between itself
		// and the previous one.
		tri = new int [anzTri * anzahl * 3];
		uv = new Vector2 [vertexTotal];
		
		// Einstieg
		uvX = 0f;
		// Entry profile: outer edge at x = -(radius + width/2), inner edge at -(radius - width/2),
		// with arch angle 0.
		position1 = Vector3.zero - new Vector3 (radius + (width / 2f), 0f, 0f) - new Vector3 (0f, 0f, length1);
		position2 = Vector3.zero - new Vector3 (radius - (width / 2f), 0f, 0f) - new Vector3 (0f, 0f, length1);
		Segment (position1, position2, height, 0f);
		
		// Gerade
		uvX = uvLength1;
		// uvX is set explicitly because Segment's increment after the entry is uvXstep, not the
		// straight's length; this profile sits at U = uvLength1.
		position1 = Vector3.zero - new Vector3 (radius + (width / 2f), 0f, 0f);
		position2 = Vector3.zero - new Vector3 (radius - (width / 2f), 0f, 0f);
		Segment (position1, position2, height, 0f);
		
		// Bogen
		Bogen (anzahl - 2, Vector3.zero, radius + (width / 2f), radius - (width / 2f), bogen, height);
		
		// Ende
		uvX += uvLength2 - uvXstep;
		// The subtraction above undoes the uvXstep added by the last arc Segment, so the end lands
		// at uvLength1 + bogenLength·factor + uvLength2, the full U span.
		position1 = Vector3.zero + new Vector3 (0f, 0f, radius + (width / 2f)) + new Vector3 (length2, 0f, 0f);
		position2 = Vector3.zero + new Vector3 (0f, 0f, radius - (width / 2f)) + new Vector3 (length2, 0f, 0f);
		// The end position is fixed for a 90° turn, so it is only added then; otherwise the last
		// arc profile ends the path.
		if (bogen == 90f) {
			Segment (position1, position2, height, bogen);
		}
		
		// Netz
		Mesh newMesh = new Mesh();
		newMesh.vertices = vertices;
		newMesh.triangles = tri;
		newMesh.uv = uv;
		// No normals are supplied, so they are derived from the triangles.
		newMesh.RecalculateNormals();
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		meshFilter.mesh = newMesh;
	}

	void ColliderKurve () {
		segment = 0;
		// Collider profiles are rectangles of outer floor, outer top, inner top and inner floor at
		// double height; each strip has 4 triangles covering only the two side walls.
		anzVertices = 4;
		anzTri = 4;
		// The collider uses half as many profiles as the visible mesh; integer division drops an
		// odd remainder. Entry, straight and end need at least 2, with no arc profile between.
		anzSegmente = Mathf.Max(anzahl / 2, 2);
		// anzSegmente + 1 profiles of 4 vertices: entry, straight, anzSegmente - 2 arc profiles
		// and the end.
		vertices = new Vector3[(anzVertices * anzSegmente) + anzVertices];
		tri = new int [anzTri * anzSegmente * 3];
		Vector3 position1, position2;

		// Einstieg
		position1 = Vector3.zero - new Vector3 (radius + (width / 2f), 0f, 0f) - new Vector3 (0f, 0f, length1);
		position2 = Vector3.zero - new Vector3 (radius - (width / 2f), 0f, 0f) - new Vector3 (0f, 0f, length1);
		ColliderSegment (position1, position2, height * 2f);
		
		// Gerade
		position1 = Vector3.zero - new Vector3 (radius + (width / 2f), 0f, 0f);
		position2 = Vector3.zero - new Vector3 (radius - (width / 2f), 0f, 0f);
		ColliderSegment (position1, position2, height * 2f);
		
		// Bogen
		ColliderBogen (anzSegmente - 2, Vector3.zero, radius + (width / 2f), radius - (width / 2f), bogen, height * 2f);
		
		// Ende
		position1 = Vector3.zero + new Vector3 (0f, 0f, radius + (width / 2f)) + new Vector3 (length2, 0f, 0f);
		position2 = Vector3.zero + new Vector3 (0f, 0f, radius - (width / 2f)) + new Vector3 (length2, 0f, 0f);
		// Same 90° condition as the visible mesh.
		if (bogen == 90f) {
			ColliderSegment (position1, position2, height * 2f);
		}
		
		// Netz
		Mesh newMesh = new Mesh ();
		newMesh.vertices = vertices;
		newMesh.triangles = tri;
		MeshCollider meshCollider = GetComponent <MeshCollider> ();
		meshCollider.sharedMesh = newMesh;
	}

	// Segment erstellen
	void Segment (Vector3 position1, Vector3 position2, float height, float winkel) {
		// 12 arch points 180/12 = 15° apart; the remaining 3 vertices are the floor and wall top
		// at position1 and the floor at position2.
		int anzSegment = anzVertices - 3;
		// V share of each wall: height over the profile perimeter, two walls plus a half circle
		// whose diameter is the distance from position1 to position2. Example: distance 4, height
		// 1 gives 1/(6.283 + 2) ≈ 0.121.
		float segHeight = 1f / ((Vector3.Distance (position1, position2) * 3.1415927f / 2f) + (height * 2f)) * height; // Vorsprung auf jeder Seite
		// The rest of V split over the 12 arch steps; with that example (1 - 0.241)/12 ≈ 0.063.
		float segLength = (1f - (segHeight * 2f)) / anzSegment;
		int indexVert = segment * anzVertices; // erster Eckpunkt des Segments
		// Profile k fills strip k - 1, so segment 0 writes none; segment 2 starts at index 84.
		int indexTri = (segment - 1) * anzTri * 3;

		// Half the profile width, used as the arch radius.
		float width = Vector3.Distance (position1, position2) / 2f;
		float angle = 180f / anzSegment;

		// Außenpunkt
		Vector3 positionVert = new Vector3 (0f, height, 0f);

		// erster Berholhungspunkt 
		Vector3 positionFirst = new Vector3 (-width, 0f, 0f);

		// Mittelpunkt 
		Vector3 positionMid = position1 + (position2 - position1) / 2f + positionVert;
		
		// Position der Eckpunkte 
		vertices [indexVert] = position1;
		vertices [indexVert + 1] =  position1 + positionVert;
		// Rotating positionFirst by -15° steps about Z sweeps it from the outer wall top over (0,
		// width) to the inner wall top at i = 12; the Y rotation by winkel then turns the arch to
		// face along the arc.
		for (int i = 1; i <= anzSegment; i++) {
			vertices [indexVert + i + 1] = positionMid + Quaternion.Euler (0f, winkel, i * -angle) * positionFirst;
		}
		// Inner floor; the vertex before it, i = 12, is the inner wall top.
		vertices [indexVert + anzSegment + 2] = position2;
		
		// drei Eckpunkte und zwei triangle verbinden
		if (segment > 0) { // drei Eckpunkte und zwei triangle verbinden
			// 14 quads join vertices i and i + 1 of this profile to the same pair of the previous
			// one.
			for (int i = 0; i < anzVertices - 1; i++) {
				SegmentTri (indexTri + i * 6, indexVert + i);
			}
		}
		
		// uv(Koordinaten Textur)
		uv [indexVert] = new Vector2 (uvX, 0f);
		// V runs 0 at the outer floor, segHeight at the outer wall top, 12·segLength + segHeight =
		// 1 - segHeight at the inner wall top, and 1 at the inner floor.
		for (int i = 0; i <= anzSegment; i++) {
			uv[indexVert + i + 1] = new Vector2 (uvX, segLength * i + segHeight);
		}
		uv [indexVert + anzVertices - 1] = new Vector2 (uvX, 1f);
		
		// Advancing both here lets callers just call Segment in path order.
		segment ++;
		uvX += uvXstep;
	}
	
	// zwei Triangles die 3 Dreiecke verbinden
	void SegmentTri (int indexTri, int indexVert) {
		// a and b are vertices i and i + 1 of the previous profile, s and h the same of this one,
		// giving triangles (a, b, s) and (b, h, s). Example: indexVert 15 gives a 0, b 1, s 15, h
		// 16.
		tri[indexTri] = indexVert - anzVertices; //a
		tri[indexTri + 1] = indexVert - anzVertices + 1; //b
		tri[indexTri + 2] = indexVert; //s
		
		tri[indexTri + 3] = indexVert - anzVertices + 1; //b
		tri[indexTri + 4] = indexVert + 1; //h
		tri[indexTri + 5] = indexVert;//s
	}

	void Bogen (int anzahl, Vector3 mittelpunkt, float radius1, float radius2, float bogen, float height) {
		Vector3 position1, position2;
		Vector3 radius1min = new Vector3 (-radius1, 0f, 0f); // Vektor vom äußeren Bogen
		Vector3 radius2min = new Vector3 (-radius2, 0f, 0f); // Vektor vom inneren Bogen
		float winkelSegment = 0f;
		// Angles start at winkelStep, not 0, since the straight segment already supplies the profile
		// at angle 0.
		float winkelStep = bogen / anzahl;
		for (int i = 0; i < anzahl; i++) {
			winkelSegment += winkelStep;
			// Rotating (-r, 0, 0) by θ about Y gives (-r·cosθ, 0, r·sinθ): on -x at 0, on +z at
			// 90°.
			position1 = mittelpunkt + Quaternion.Euler (0f, winkelSegment, 0f) * radius1min;
			position2 = mittelpunkt + Quaternion.Euler (0f, winkelSegment, 0f) * radius2min;
			// The arc angle also turns the arch so it stays across the channel.
			Segment (position1, position2, height, winkelSegment);
		}
	}

	/// <summary>
	/// Writes one rectangular profile and, from the second on, the two wall quads back to the
	/// previous one.
	/// </summary>
	void ColliderSegment (Vector3 position1, Vector3 position2, float height) {
		int indexVert = segment * anzVertices;
		int indexTri = (segment - 1) * anzTri * 3;
		Vector3 positionVert = new Vector3 (0f, height, 0f);
		
		vertices [indexVert] =  position1;
		vertices [indexVert + 1] =  position1 + positionVert;
		vertices [indexVert + 2] = position2 + positionVert;
		vertices [indexVert + 3] = position2;
		
		if (segment > 0) { // drei Eckpunkte und zwei triangle verbinden
			// The first triangle pair spans the outer wall (vertices 0 and 1 of both profiles),
			// the second the inner wall (2 and 3); floor and top stay open.
			tri [indexTri] = indexVert - 4; //a
			tri [indexTri + 1] = indexVert - 3; //b
			tri [indexTri + 2] = indexVert; //s
			
			tri [indexTri + 3] = indexVert - 3; //b
			tri [indexTri + 4] = indexVert + 1; //h
			tri [indexTri + 5] = indexVert; //s
			
			tri [indexTri + 6] = indexVert - 2; //c
			tri [indexTri + 7] = indexVert - 1; //d
			tri [indexTri + 8] = indexVert + 2; //f
			
			tri [indexTri + 9] = indexVert - 1; //d
			tri [indexTri + 10] = indexVert + 3; //g
			tri [indexTri + 11] = indexVert + 2; //f
		}
		segment++;
	}
	
	void ColliderBogen (int anzahl, Vector3 mittelpunkt, float radius1, float radius2, float bogen, float height) {
		Vector3 position1, position2;
		Vector3 radius1min = new Vector3 (-radius1, 0f, 0f); // Vektor vom äußeren Bogen
		Vector3 radius2min = new Vector3 (-radius2, 0f, 0f); // Vektor vom inneren Bogen
		float winkelSegment = 0f;
		// With anzSegmente 2 the count is 0 and the loop never runs, so the straight profile joins
		// the end directly.
		float winkelStep = bogen / anzahl;
		for (int i = 0; i < anzahl; i++) {
			winkelSegment += winkelStep;
			position1 = mittelpunkt + Quaternion.Euler (0f, winkelSegment, 0f) * radius1min;
			position2 = mittelpunkt + Quaternion.Euler (0f, winkelSegment, 0f) * radius2min;
			ColliderSegment (position1, position2, height);
		}
	}
}
