/*
 * Builds the collision mesh for an L-shaped channel with two parallel walls a width apart. The
 * channel runs as two straight sections along -z, a quarter arc around the origin, and one
 * straight section along +x. Start sizes the arrays and calls Segment in path order. Each Segment
 * call appends one cross-section of four vertices, and every section after the first is stitched
 * to the one before it. Because of that, the shared segment counter and the order of calls decide
 * where each section lands. Bogen supplies the arc sections by rotating two radius offsets about
 * the y axis.
 */
using UnityEngine;

public class ColliderTunnel : MonoBehaviour {
	public int anzahl;
	public float length;
	public float height;
	public float width;
	public float radius;
	
	private int segment;
	private Vector3[] vertices;
	private int[] tri;
	private int anzVertices = 4;
	private int anzTri = 4;
	
	// Use this for initialization
	void Start () {
		// Joining n gaps needs n+1 sections, so anzahl=5 gives 24 vertices and 5*12=60 triangle
		// indices.
		int anzV = anzVertices*anzahl + anzVertices;
		vertices = new Vector3[anzV];
		tri = new int[anzTri*anzahl*3];
		
		Vector3 position1 = Vector3.zero - new Vector3(radius + width, 0, 0) - new Vector3(0, 0, length);
		Vector3 position2 = Vector3.zero - new Vector3(radius, 0, 0) - new Vector3(0, 0, length);
		Segment(position1, position2, height);
		
		position1 = Vector3.zero - new Vector3(radius + width, 0, 0);
		position2 = Vector3.zero - new Vector3(radius, 0, 0);
		Segment(position1, position2, height);
		
		// Passing anzahl-2 makes the total 2+(anzahl-2)+1 = anzahl+1 Segment calls, which exactly
		// fills the arrays.
		Bogen(anzahl-2, Vector3.zero, radius + width, radius, height);
		
		position1 = Vector3.zero + new Vector3(0, 0, radius + width) + new Vector3(length, 0, 0);
		position2 = Vector3.zero + new Vector3(0, 0, radius) + new Vector3(length, 0, 0);
		Segment(position1, position2, height);
		
		Mesh m = new Mesh();
		m.vertices = vertices;
		m.triangles = tri;
		
		MeshCollider mc = GetComponent<MeshCollider>();
		// This needs a MeshCollider on the same object.
		mc.sharedMesh = m;
	}
	
	void Segment(Vector3 position1, Vector3 position2, float height) {
		int indexVert = segment*anzVertices;
		int indexTri = (segment-1)*anzTri*3;
		
		Vector3 positionHeight = new Vector3(0, height, 0);
		vertices[indexVert] = position1;
		vertices[indexVert+1] = position1 + positionHeight;
		vertices[indexVert+2] = position2 + positionHeight;
		vertices[indexVert+3] = position2;
		
		if(segment > 0) {
			// The first two triangles close the wall on the position1 side between the previous
			// and current section, and the last two close the position2 side. For segment 1,
			// indexVert=4 and the triangles use vertices 0..7.
			tri[indexTri] 	= indexVert - 4;
			tri[indexTri+1]	= indexVert - 3;
			tri[indexTri+2]	= indexVert;

			tri[indexTri+3]	= indexVert - 3;
			tri[indexTri+4]	= indexVert + 1;
			tri[indexTri+5]	= indexVert;

			tri[indexTri+6]	= indexVert - 2;
			tri[indexTri+7]	= indexVert - 1;
			tri[indexTri+8]	= indexVert + 2;

			tri[indexTri+9] 	= indexVert - 1;
			tri[indexTri+10] 	= indexVert + 3;
			tri[indexTri+11] 	= indexVert + 2;
		}
		
		segment++;
	}
	
	void Bogen(int anzahl, Vector3 mittelpunkt, float radius1, float radius2, float height) {
		Vector3 position1;
		Vector3 position2;

		Vector3 directionRadius1 = new Vector3(-radius1, 0, 0);
		Vector3 directionRadius2 = new Vector3(-radius2, 0, 0);

		float anfang = 0;
		// Angles start one step past zero, because the section at 0° comes from Start. With
		// anzahl=3 the steps are 30°, 60° and 90°, and the 90° rotation of (-r,0,0) is (0,0,r),
		// which lines up with the last straight section.
		float differenz = 90.0f / anzahl;		
		for(int cnt=0; cnt<anzahl; ++cnt) {
			anfang += differenz;

			position1 = mittelpunkt + Quaternion.Euler(0, anfang, 0) * directionRadius1;
			position2 = mittelpunkt + Quaternion.Euler(0, anfang, 0) * directionRadius2;
			Segment(position1, position2, height);
		}
	}
}
