/*
 * Builds a straight channel mesh and a matching collider from the public fields, both in play and
 * edit mode. ModelGerade places anzahl+1 profile rings along z, widening them evenly from width1
 * to width2. Segment writes each ring's vertices and UVs and joins it to the previous ring through
 * SegmentTri. ColliderGerade then reuses the shared segment counter and arrays for two four-point
 * rings that form the side walls. steig1 and steig2 add ledge points to the profile, and cut
 * slants or bends the last ring.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ModelKanalGerade : MonoBehaviour {
	public int anzahl;
	public float length;
	public float height;
	public float width1;
	public float width2;
	public float steig1;
	public float steig2;
	public bool cut;
	public bool biegung;
	
	private int anzVertices;    // Anzahl Vertices im Segment
	private int anzTri;         // Anzahl Tris im Segment
	private int segment;        // Anzah der bereits berechneten Segmente
	private float uvX;			// X-Positon für UV Berechnung
	private float uvXstep;		// Steigung für UV Berechnung
	
	private Vector3[] vertices; //speichern aller Vertices.
	private int[] tri; //trangles-indexer
	private Vector2[] uv; //Texturkoordinaten (U/V)
	
	// Use this for initialization
	void Start () {
		ModelGerade();
		ColliderGerade();
	}

		
	//***** MODEL UND COLLIDER *****  
	// Berechnungen für das Kanalmodell
	private void ModelGerade() {
		segment = 0;
		// Profile: one base point, the wall top, 12 arc points and the far base point, 15 in all.
		// The 14 quads between two rings give 28 triangles, and each ledge adds 2 points and 4
		// triangles.
		anzVertices = 15;
		anzTri = 28;
		if (steig1 > 0) {
			anzVertices += 2;
			anzTri += 4;
		}
		if (steig2 > 0) {
			anzVertices += 2;
			anzTri += 4;
		}
		Vector3 position1, position2;
		
		// One start ring plus anzahl more rings; triangles exist only between rings, so the index
		// array counts anzahl ring pairs.
		int vertexTotal = anzVertices * anzahl + anzVertices;
		
		vertices = new Vector3[ vertexTotal ];
		tri = new int[ anzTri * anzahl * 3];
		uv = new Vector2[ vertexTotal ];
		// Each side moves by half the width change per segment: width1 4, width2 6 and anzahl 4
		// move each side out by 0.25, ending 6 wide.
		float widthStep = (width2 - width1) / anzahl / 2;
		
		// Across the whole piece u grows by round(length/25)/40, so length 100 with anzahl 4 gives
		// 0.025 per ring.
		uvXstep = Mathf.Round(length / 25) / 40 / anzahl;
		uvX = 0.0f;

		position1 = Vector3.zero - new Vector3(width1/2, 0, 0) - new Vector3(0, 0, length/2);
		position2 = Vector3.zero + new Vector3(width1/2, 0, 0) - new Vector3(0, 0, length/2);
		Segment(position1, position2, height);
		
		for (int i = 0; i < anzahl; i++) {
			position1 += new Vector3(-widthStep, 0, length/anzahl);
			position2 += new Vector3(widthStep, 0, length/anzahl);
			Segment(position1, position2, height);
		}
		Mesh mesh = new Mesh();
		// mesh Zuweisung
		mesh.vertices = vertices;
		mesh.triangles = tri;
		mesh.uv = uv;
		mesh.RecalculateNormals();
		
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		mf.mesh = mesh;
	}
	
	
	
	// Berechnungen für das Kanalcolliders
	private void ColliderGerade() {
		segment = 0;
		anzVertices = 4;
		anzTri = 4;
		
		// Two rings of 4 points, a bottom and a top at twice the height on each side; the 4
		// triangles form only the two side walls.
		vertices = new Vector3[anzVertices * 2];
		tri = new int[anzTri * 3];

		Vector3 position1, position2;
		position1 = new Vector3(-width1/2, 0f, -length/2);
		position2 = new Vector3(width1/2, 0f, -length/2);
		ColliderSegment(position1, position2, height*2);		
		position1 = new Vector3(-width2/2, 0f, length/2);
		position2 = new Vector3(width2/2, 0f, length/2);
		ColliderSegment(position1, position2, height*2);		

		
		// mesh Zuweisung
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = tri;
		
		MeshCollider mfcol = (MeshCollider)GetComponent(typeof(MeshCollider));
		mfcol.sharedMesh = mesh;
	}
	
	


	
	//***** ARBEITSFUNKTIONEN *****  
	private void Segment(Vector3 position1, Vector3 position2, float height) {
		int rotateSegmentAnz = 12;
		
		int steigOffset;
		float y, z;

		// 1/4 Kreisbogen (PI/2*r) + Höhe (h) = Gesamtmass (d)
		// (1 / (PI/2*r + h)) * h = Faktor 
		// ((1-faktor*2) / Kreissegmente) = faktorstep ($uvhoehestep)
		float faktor = (1/(Vector3.Distance(position1, position2)*Mathf.PI/2 + height*2)) * height;
		float faktorstep = (1 - faktor * 2) / rotateSegmentAnz;
		int vert = segment*anzVertices;
		// This is negative for the first ring but is only used when segment > 0.
		int tris = (segment-1)*anzTri*3;
		
		float radius = (position2.x-position1.x)/2;
		float step = 180f / rotateSegmentAnz;
		Vector3 positionPlus = new Vector3(0, height, 0);
		Vector3 positionQuadrant = new Vector3(-radius,0 ,0); 						//Vector zum drehen des Kreissegments = Radius
		// The arc centre is the midpoint at wall height. Rotating (-radius,0,0) about z in 15°
		// steps sweeps it to the right wall top, peaking radius above height.
		Vector3 positionZentrum = new Vector3(position1.x + radius,height,position1.z);
		Vector3 positionStauchung = new Vector3(2f, 0f, 0f);
		Quaternion rotate;
		
		// Informationen für das Steigungsstück
		if (steig1 > 0f) {
			steigOffset = 2;
			vertices[vert + 0] = position1 + positionStauchung;
			vertices[vert + 1] = position1 + positionStauchung + new Vector3(0f, steig1, 0f);
			vertices[vert + 2] = position1 + new Vector3(0f, steig1, 0f);
		} else {
			steigOffset = 0;
			vertices[vert + 0] = position1;
		}

		vertices[vert + 1 + steigOffset] = position1 + positionPlus;
		
		// Strecke der Kreisrotation
		for (int i = 1; i <= rotateSegmentAnz; i ++) {
			rotate = Quaternion.Euler(0, 0, i*-step);
			vertices[vert + i + 1 + steigOffset] = positionZentrum + rotate*positionQuadrant;
		}
		
		// Informationen für das Steigungsstück
		if (steig2 > 0f) {
			vertices[vert + rotateSegmentAnz + 2 + steigOffset] = position2 + new Vector3(0f, steig2, 0f);
			vertices[vert + rotateSegmentAnz + 3 + steigOffset] = position2 - positionStauchung + new Vector3(0f, steig2, 0f);
			vertices[vert + rotateSegmentAnz + 4 + steigOffset] = position2 - positionStauchung;
		} else {
			vertices[vert + rotateSegmentAnz + 2 + steigOffset] = position2;
		}
		
		// Segmente erzeugen
		if (segment > 0) {
			// Each ring pair gets anzVertices-1 quads of six indices, which fills exactly anzTri*3
			// indices.
			for (int i = 0; i < (anzVertices-1); i++) {
				SegmentTri(tris + i*6, vert + i);
			}
		}
		
		// UV Zuweisung	
		uv[vert] = new Vector2(uvX, 0);
		// The slope points take the wall's v at their height.
		for (int i = 1; i <= steigOffset; i ++) {
			uv[vert + i] = new Vector2(uvX, faktor * steig1 / height);
		}
		for (int i = 0; i <= rotateSegmentAnz; i ++) {
			uv[vert + i + 1 + steigOffset] = new Vector2(uvX, faktorstep*i + faktor);
		}
		// This only covers the two steig2 points; without steig2 the range is empty.
		for (int i = rotateSegmentAnz + 2 + steigOffset; i < anzVertices - 1; i ++) {
			uv[vert + i] = new Vector2(uvX, 1 - faktor * steig2 / height);
		}
		uv[vert + anzVertices - 1] = new Vector2(uvX, 1);
		
		// Only the final ring changes. The straight cut moves z back by twice the height and
		// shifts u to match, while biegung moves z by y³·0.0018, so y 10 moves it 1.8.
		if (cut && vert+anzVertices == vertices.Length) {
			for (int i = 0; i < anzVertices; i++) {
				y = vertices[vert + i].y;
				if (biegung) {
					z = vertices[vert + i].z + (y*y*y) * 0.0018f;
				} else {
					z = vertices[vert + i].z - y * 2;
				}
				vertices[vert + i] = new Vector3(vertices[vert + i].x, y, z);
				
				if (!biegung) {
					uv[vert + i] = new Vector2(uv[vert + i].x - (y * 2 * uvXstep / 100) , uv[vert + i].y);
				}
			}
		}
		segment++;
		uvX += uvXstep;
	}

	// Segmentinformationen für die Dreiecke berechnen
	private void SegmentTri(int indexTri, int indexVert) {
		// Two triangles per quad, between point indexVert, its next point and the same two points
		// one ring earlier.
		tri[indexTri] = indexVert - anzVertices;
		tri[indexTri+1] = indexVert - anzVertices + 1;
		tri[indexTri+2] = indexVert;
		tri[indexTri+3] = indexVert - anzVertices + 1;
		tri[indexTri+4] = indexVert + 1;
		tri[indexTri+5] = indexVert;
	}
	
	private void ColliderSegment(Vector3 position1, Vector3 position2, float height) {
		int vert = segment * anzVertices;
		int tris = (segment-1) * anzTri * 3;
		Vector3 positionPlus = new Vector3(0, height, 0);

		vertices[vert + 0] = position1;
		vertices[vert + 1] = position1 + positionPlus;
		vertices[vert + 2] = position2 + positionPlus;		
		vertices[vert + 3] = position2;

		
		if (segment > 0) {
			tri[tris + 0] = vert - anzVertices;
			tri[tris + 1] = vert - anzVertices + 1;
			tri[tris + 2] = vert;
			tri[tris + 3] = vert - anzVertices + 1;
			tri[tris + 4] = vert + 1;
			tri[tris + 5] = vert;

			tri[tris + 6] = vert - anzVertices + 2;
			tri[tris + 7] = vert - anzVertices + 3;
			tri[tris + 8] = vert + 2;
			tri[tris + 9] = vert - anzVertices + 3;
			tri[tris + 10] = vert + 3;
			tri[tris + 11] = vert + 2;
		}

		// Applies the same straight cut as the model but skips it when bent, so the collider's end
		// follows the slanted mesh end.
		if (cut && !biegung && vert+anzVertices == vertices.Length) {
			for (int i = 0; i < anzVertices; i++) {
			    float thisHeight = vertices[vert + i].y;
				vertices[vert + i] = new Vector3(vertices[vert + i].x, thisHeight, vertices[vert + i].z - thisHeight * 2);
			}
		}
		segment++;
	}
}
