using UnityEngine;

[ExecuteInEditMode]

public class ModelTreppe : MonoBehaviour {
	public int anzahl;
	public float width;
	public float height;
	public float length;

	private int anzVertices;
	private int anzTri;
	private int segment;
	private float uvY;
	private float uvYstep;
	
	private Vector3[] vertices;
	private int[] tri;
	private Vector2[] uv;

	void Start ()
	{
		segment = 0;
		anzVertices = 8;
		anzTri = 4;
		Vector3 position1, position2;
		// Each step owns 8 vertices; the two extra are never filled.
		int vertexTotal = (anzVertices * anzahl) + 2; // aus Faulheit minimal zu viele vertices
		vertices = new Vector3[vertexTotal];
		tri = new int [anzTri * anzahl * 3];
		uv = new Vector2 [vertexTotal];

		uvYstep = 1f / anzahl;
		uvY = 0f;
		for (int n = 0; n < anzahl; n++) {
			// Each step starts where the previous tread ended, raised by height and moved forward
			// by length.
			position1 = new Vector3 (-width / 2f, n * height, n * length);
			position2 = new Vector3 (width / 2f, n * height, n * length);
			Segment (position1, position2, height, length);
		}

		// Netz
		Mesh newMesh = new Mesh();
		newMesh.vertices = vertices;
		newMesh.triangles = tri;
		newMesh.uv = uv;
		newMesh.RecalculateNormals();
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		meshFilter.mesh = newMesh;
	}

	// Segment erstellen
	// Quadrant nach vorne unten
	void Segment (Vector3 position1, Vector3 position2, float height, float length) {
		int indexVert = segment * anzVertices; // erster der 8 Eckpunkte des Segments
		int indexTri = segment * anzTri * 3;
		Vector3 positionVert = new Vector3 (0f, height, 0f);
		Vector3 positionLength = new Vector3 (0f, 0f, length);
		
		// Position der Eckpunkte 
		vertices [indexVert] =  position1; // unten links
		vertices [indexVert + 1] = position2; // unten rechts
		vertices [indexVert + 2] =  position1 + positionVert; // oben links
		vertices [indexVert + 3] = position2 + positionVert; // oben rechts
		// The top edge is duplicated so riser and tread get separate normals from
		// RecalculateNormals, giving a sharp edge.
		vertices [indexVert + 4] = position1 + positionVert; // oben links 2
		vertices [indexVert + 5] = position2 + positionVert; // oben rechts 2
		vertices [indexVert + 6] = position1 + positionVert + positionLength; // vorne links
		vertices [indexVert + 7] = position2 + positionVert + positionLength; // vorne rechts
		
		// drei Eckpunkte und zwei triangle verbinden
		SegmentTri (indexTri, indexVert); // unten
		SegmentTri (indexTri + 6, indexVert + 4); // vorne
		
		// uv(Koordinaten Textur)
		uv [indexVert] =		new Vector2 (0f, uvY);
		uv [indexVert + 1] =	new Vector2 (1f, uvY);
		// Riser and tread share one uvYstep, half each.
		uv [indexVert + 2] =	new Vector2 (0f, uvY + uvYstep / 2f);
		uv [indexVert + 3] =	new Vector2 (1f, uvY + uvYstep / 2f);
		uv [indexVert + 4] =	new Vector2 (0f, uvY + uvYstep / 2f);
		uv [indexVert + 5] =	new Vector2 (1f, uvY + uvYstep / 2f);
		uv [indexVert + 6] =	new Vector2 (0f, uvY + uvYstep);
		uv [indexVert + 7] =	new Vector2 (1f, uvY + uvYstep);
		
		segment ++;
		uvY += uvYstep;
	}
	
	// zwei Triangles die 3 Dreiecke verbinden
	void SegmentTri (int indexTri, int indexVert) {
		// im Uhrzeigersinn vom oberen Dreieck
		tri [indexTri] = indexVert;		// unten links
		tri [indexTri + 1] = indexVert + 2; // oben links
		tri [indexTri + 2] = indexVert + 1; // unten rechts
		
		tri [indexTri + 3] = indexVert + 1; // unten rechts
		tri [indexTri + 4] = indexVert + 2; // oben links
		tri [indexTri + 5] = indexVert + 3; // oben rechts
	}
}
