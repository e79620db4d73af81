/*
 * Builds a channel junction mesh, in play and edit mode, from four arms given by the width and
 * length arrays, where a width of zero means a closed arm. Each corner, rotated nr·90° about y,
 * joins arm nr-1 to arm nr. ModelEcke sweeps a half-profile round a fillet of radius, and
 * ModelAbschluss lays two straight rings where either arm is closed. Halbsegment writes one
 * 8-point ring and advances the shared indexVert, indexTri and uvX, so corners fill arrays sized
 * up front in order. ColliderKreuzung gives closed sides a flat wall.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ModelKanalKreuzung : MonoBehaviour {
	public int anzahl;
	public float radius;
	public float[] length;
	public float[] width;
	public float height;

	private int anzVertices;    // Anzahl Vertices im Segment
	private int anzTri;         // Anzahl Tris im Segment
	private int segment;        // Anzah der bereits berechneten Segmente
	private float uvX;			// X-Positon für UV Berechnung
	private float uvXstep;		// Steigung für UV Berechnung
	private float uvXoffset;	// Offset für Texturoffset

	private int indexVert;      // position vertexspeicher
	private int indexTri;       // position dreiecksspeicher

	private Vector3[] vertices; //speichern aller Vertices.
	private int[] tri; //trangles-indexer
	private Vector2[] uv; //Texturkoordinaten (U/V)
		
	// Use this for initialization
	void Start() {
		ModelKreuzung();
		ColliderKreuzung();
	}	
	
	
	//***** MODEL UND COLLIDER *****
	// Berechnungen für das Kanalmodell	
	private void ModelKreuzung() {
		segment = 0;
		// Junction rings are half-profiles of 8 vertices. Each corner needs anzahl rotated rings
		// plus 3 straight rings (anzVertEcke). A closed side needs just 2 rings (anzVertAbschluss).
		anzVertices = 8;
		anzTri = 14;

		indexVert = 0;
		indexTri = 0;

		int anzVertEcke = anzVertices * anzahl + anzVertices * 3;
		int anzVertAbschluss = anzVertices * 2;
		// Each corner fills anzahl+2 ring pairs of 14 triangles with 3 indices each, so anzahl 6
		// gives 336 indices; a closed side fills a single pair.
		int anzTriEcke = anzTri * anzahl * 3 + anzTri * 6;
		int anzTriAbschluss = anzTri * 3;
		
		// All arms open gives room for four corners; otherwise the arrays hold two corners and two
		// closed sides, which is the layout one zero width produces.
		if (width[0] > 0f && width[1] > 0f && width[2] > 0f && width[3] > 0f) {
			vertices = new Vector3[ anzVertEcke*4 ];
			tri = new int[ anzTriEcke*4 ];
			uv = new Vector2[ anzVertEcke*4 ];
		} else {
			vertices = new Vector3[ (anzVertEcke*2) + (anzVertAbschluss*2) ];
			tri = new int[ (anzTriEcke*2) + (anzTriAbschluss*2) ];
			uv = new Vector2[ (anzVertEcke*2) + (anzVertAbschluss*2) ];
		}
		
		// Make for each corner
		if (width[3] == 0 || width[0] == 0) {
			ModelAbschluss(0, width[3], width[0], length[3], length[0]);
		} else {
			ModelEcke(0, width[3], width[0], length[3], length[0]);
		}	
		
		if (width[0] == 0 || width[1] == 0) {
			ModelAbschluss(1, width[0], width[1], length[0], length[1]);
		} else {
			ModelEcke(1, width[0], width[1], length[0], length[1]);
		}


		if (width[1] == 0 || width[2] == 0) {
			ModelAbschluss(2, width[1], width[2], length[1], length[2]);
		} else {
			ModelEcke(2, width[1], width[2], length[1], length[2]);
		}

		if (width[2] == 0 || width[3] == 0) {
			ModelAbschluss(3, width[2], width[3], length[2], length[3]);
		} else {
			ModelEcke(3, width[2], width[3], length[2], length[3]);
		}

		// mesh Zuweisung
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = tri;
		mesh.uv = uv;
		mesh.RecalculateNormals();
		
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		mf.mesh = mesh;
	}
	
	
	
	// Berechnungen für das Kanalcolliders
	private void ColliderKreuzung() {
		segment = 0;
		anzVertices = 2;
		anzTri = 2;

		indexVert = 0;
		indexTri = 0;
		
		int anzVertEcke = 0;
		int anzVertAbschluss = anzVertices * 2;
		int anzTriEcke = 0;
		int anzTriAbschluss = anzTri * 3;
		
		// With no closed arm, no collider mesh is built and the MeshCollider keeps whatever mesh
		// it had.
		if (width[0] > 0 && width[1] > 0 && width[2] > 0 && width[3] > 0) {
			return;
		} else {			
			vertices = new Vector3[ (anzVertEcke*2) + (anzVertAbschluss*2) ];
			tri = new int[ (anzTriEcke*2) + (anzTriAbschluss*2) ];
		}
		
		// Make for each corner
		if (width[3] == 0 || width[0] == 0) {
			ColliderAbschluss(0, width[3], width[0], length[3], length[0]);
		} if (width[0] == 0 || width[1] == 0) {
			ColliderAbschluss(1, width[0], width[1], length[0], length[1]);
		} if (width[1] == 0 || width[2] == 0) {
			ColliderAbschluss(2, width[1], width[2], length[1], length[2]);
		} if (width[2] == 0 || width[3] == 0) {
			ColliderAbschluss(3, width[2], width[3], length[2], length[3]);
		}
		
		// mesh Zuweisung
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = tri;
		
		MeshCollider mfcol = (MeshCollider)GetComponent(typeof(MeshCollider));
		mfcol.sharedMesh = mesh;
	}
	
	
	//***** ARBEITSFUNKTIONEN *****  
	private void ModelEcke(int nr, float width1, float width2, float length1, float length2) {
		Vector3 position1, position2, position3;
		// The wall follows a fillet: points at distance radius from the fillet centre, turned
		// about y from arm 1's wall line to arm 2's.
		Vector3 positionInsert = new Vector3(0, 0, -radius);
		float degree = nr * 90f;
		float rotateFullDegree = 90f;
		float rotateDegree = 0f;
		float rotateStep = rotateFullDegree / anzahl;
		
		// The centreline end moves in anzahl/2 steps on each axis: width2 4, radius 1 and anzahl 4
		// give 1.5 per step, 3 in all, taking x from -3 to 0.
		float wallPosX = (width2/2 + radius) / anzahl * 2;
		float wallPosZ = (width1/2 + radius) / anzahl * 2;
		float wallX = width1/2;
		float xStep1 = 0f;
		float xStep2 = 0f;
		float xStep = (width2 - width1) / anzahl;
		// wallX, the arc's rise, goes from width1/2 to width2/2. It rises in the first half when
		// arm 2 is wider and falls in the second half when arm 2 is narrower.
		if (width1 > width2) {
			xStep2 = (width1 - width2) / anzahl;
		} if (width1 < width2) {
			xStep1 = (width2 - width1) / anzahl;
		}

		// uv Positionsberechnung (Lineare Interpolation)
		float uvOriginalLength = 1.5708f * (radius * rotateFullDegree / 90f) + length1 + length2 - width1/2 - width2/2 - radius * 2;
		float uvOriginalStep = 0.025f / uvOriginalLength;
		float uvStep1 = (length1 - width2/2 - radius) * uvOriginalStep;
		float uvStep2 = (length2 - width1/2 - radius) * uvOriginalStep;
		uvXstep = (uvOriginalLength * uvOriginalStep - uvStep1 - uvStep2) / anzahl;
		// Corner nr starts at u = nr/40, so the four corners occupy adjacent bands.
		uvXoffset = (float)nr/40;
		
		

		// Erst werden alle Eck-Halbsegmente Berechnung
		// 1. Segment
		position1 = new Vector3(-width2/2 - radius, 0, width1/2 + radius);
		
		// 2. Segment (von aussen nach innen
		uvX = uvXoffset;
		position2 = new Vector3(-length1, 0, width1/2);
		position3 = new Vector3(-length1, 0, 0);
		// fill false starts a new strip, so no triangles join back to the previous corner's last
		// ring.
		Halbsegment(position2, position3, height, width1/2, degree, width1, false);
		
		// 3. Segment (von innen nach aussen
		uvX = uvXoffset + uvStep1;
		position2 += new Vector3(length1 - width2/2 - radius, 0, 0);	
		position3 += new Vector3(length1 - width2/2 - radius, 0, 0);	
		Halbsegment(position2, position3, height, width1/2, degree, width1, true);
		

		// 4. ff. Segment (Drehen auf alle Seiten)
		for (int i = 0; i < anzahl; i++) {
			rotateDegree += rotateStep;
			position2 = position1 + Quaternion.Euler(0, -rotateDegree, 0) * positionInsert;
			// In the first half of the turn the centreline end moves along x, and in the second
			// half along z.
			if (rotateDegree <= rotateFullDegree/2) {
				wallX += xStep1;
				position3 += new Vector3(wallPosX, 0, 0);
			} else {
				wallX -= xStep2;
				position3 += new Vector3(0, 0, wallPosZ);
			}
			// The comparison width grows linearly for the UV lookup and reaches width2 on the last
			// step.
			Halbsegment(position2, position3, height, wallX, degree, width1 + i * xStep + xStep, true);
		}
		// Ends the band exactly at offset + 0.025, whatever the arc steps added up to.
		uvX = uvXoffset + 0.0250f;

		// Letztes Abschlusssegment
		position2 = new Vector3(-width2/2, 0, length2);
		position3 = new Vector3(0, 0, length2);			
		Halbsegment(position2, position3, height, width2/2, degree, width2, true);
	}
	
	private void ModelAbschluss(int nr, float width1, float width2, float length1, float length2) {
		Vector3 position1, position2;
		float degree = nr * 90f;
		uvXoffset = (float)nr/40;
		uvXstep = 0.025f;
		uvX = uvXoffset;

		
		// With arm 1 closed, both rings run along arm 2 from the centre out to length2; otherwise
		// they run along arm 1 from -length1 to the centre. Passing 0 as the comparison width
		// selects linear v.
		if (width1 == 0f) {
			position1 = new Vector3(-width2/2, 0, 0);
			position2 = Vector3.zero;
			Halbsegment(position1, position2, height, width2/2, degree, 0, false);
			
			position1 += new Vector3(0, 0, length2);
			position2 += new Vector3(0, 0, length2);			
			Halbsegment(position1, position2, height, width2/2, degree, 0, true);
		} else {
			position1 = new Vector3(-length1, 0, width1/2);
			position2 = new Vector3(-length1, 0, 0);
			Halbsegment(position1, position2, height, width1/2, degree, 0, false);
			
			position1 += new Vector3(length1, 0, 0);
			position2 = Vector3.zero;
			Halbsegment(position1, position2, height, width1/2, degree, 0, true);
		}
	}
	
	// Beschreiben der Vertices auf Anfang und Ende des Halbrunden Segments
	private void Halbsegment(Vector3 position1, Vector3 position2, float height, float radius, float rotation, float vergleichsbogen, bool fill) {
		int rotateSegmentAnz = anzVertices-2;
		// faktor is the wall's share of the half-profile, mapped to v from 0 to 0.5: radius 2 and
		// height 2 give 1/(π+2) ≈ 0.195.
		float faktor = (0.5f / (radius*Mathf.PI/2 + height)) * height;
		float faktorstep = (0.5f - faktor) / rotateSegmentAnz;
		float distance = Vector3.Distance(position1, position2);
		
		float step = 1/(float)rotateSegmentAnz;
		// This angle turns the arc's -z direction toward position2; for a position2 straight along
		// +x it is 90°.
		float degree = Mathf.Asin((position2.x - position1.x)/distance) * 180 / Mathf.PI;
		Vector3 position3, position5;
		Vector3 positionPlus = new Vector3(0, height, 0);
		// The quarter arc uses 15° steps, reaching horizontally as far as position2 and rising by
		// radius, so the ring ends above position2 at height+radius. Each point is then turned by
		// this corner's rotation.
		Vector3 positionZentrum = new Vector3(position1.x, height,  position1.z-distance);

		
		// Hilfvektoren für die Berechnung
		vertices[indexVert] = Quaternion.Euler(0, rotation, 0) * position1;
		vertices[indexVert+1] = Quaternion.Euler(0, rotation, 0) * (position1 + positionPlus);
		
		// Strecke der Kreisrotation
		for (int i = 1; i <= rotateSegmentAnz; i ++) {
			position5 = positionZentrum + Quaternion.Euler(i*step*-90, 0, 0) * new Vector3(0, 0, distance);
			position3 = positionZentrum + Quaternion.Euler(i*step*-90, 0, 0) * new Vector3(0, 0, radius);
			position2 = position1 + Quaternion.Euler(0, -degree, 0) * (new Vector3(position5.x, position3.y, position5.z) - position1);
			vertices[indexVert+i+1] = Quaternion.Euler(0, rotation, 0) * position2;
		}
		
		// Segmente erzeugen
		if (fill) {
			for (int i = 0; i < (rotateSegmentAnz+1); i++) {
				HalbsegmentTri(indexTri + i*6, indexVert + i);
			}
		}
		
		// UV Zuweisung
		uv[indexVert] = new Vector2(uvX, 0);
		for (int i = 0; i <= rotateSegmentAnz; i ++) {
			if (vergleichsbogen == 0f) {
				uv[indexVert + i + 1] = new Vector2(uvX, faktorstep*i + faktor);
			} else {
				uv[indexVert + i + 1] = new Vector2(uvX, HalbsegmentUV(vertices[indexVert + i + 1].y, height, Mathf.Lerp(vergleichsbogen/2, radius, (float)i / rotateSegmentAnz)));
			}
		}
		// The last point, the top of the half-profile, always gets v 0.5.
		uv[indexVert + anzVertices-1] = new Vector2(uvX, 0.5f);
		
		segment++;
		// indexVert always advances, but indexTri only advances when triangles were written.
		indexVert += anzVertices;
		if (fill) {
			indexTri += anzTri * 3;
		}
		uvX += uvXstep;
	}

	
	// Segmentinformationen für die Dreiecke berechnen
	private void HalbsegmentTri(int indexTri, int indexVert) {
		tri[indexTri] = indexVert - anzVertices;
		tri[indexTri+1] = indexVert - anzVertices + 1;
		tri[indexTri+2] = indexVert;
		tri[indexTri+3] = indexVert - anzVertices + 1;
		tri[indexTri+4] = indexVert + 1;
		tri[indexTri+5] = indexVert;
	}
	
	private float HalbsegmentUV(float yHeight, float height, float radius) {
		// Maps a point's height on the arc to v by arcsine: y = height gives faktor and y =
		// height+radius gives 0.5. With radius 2, height 2 and y 3 this gives 0.195 + (1/3)·0.305
		// ≈ 0.296.
		if ((yHeight - height)> radius) {
			return 0.5f;
		} else {
			float faktor = (0.5f / (radius*Mathf.PI/2 + height)) * height;
			float step = (0.5f - faktor);
			float arcSin = (2f/Mathf.PI) * Mathf.Asin((yHeight - height) / radius);
			return faktor + (arcSin * step);
		}				
	}
	
	/// <summary>
	/// Places rings the same way as ModelAbschluss, but each ring is only a bottom point and a top
	/// point at twice the height.
	/// </summary>
	private void ColliderAbschluss(int nr, float width1, float width2, float length1, float length2) {
		Vector3 position1;
		float degree = nr * 90f;
		
		if (width1 == 0f) {
			position1 = new Vector3(-width2/2, 0, 0);
			ColliderHalbsegment(position1, height*2, degree, false);
			
			position1 += new Vector3(0, 0, length2);			
			ColliderHalbsegment(position1, height*2, degree, true);
		} else {
			position1 = new Vector3(-length1, 0, width1/2);
			ColliderHalbsegment(position1, height*2, degree, false);
			
			position1 += new Vector3(length1, 0, 0);
			ColliderHalbsegment(position1, height*2, degree, true);
		}
	}
	
	private void ColliderHalbsegment(Vector3 position1, float height, float rotation, bool fill) {
		Vector3 positionPlus = new Vector3(0, height, 0);
		
		vertices[indexVert] = Quaternion.Euler(0, rotation, 0) * position1;
		vertices[indexVert+1] = Quaternion.Euler(0, rotation, 0) * (position1 + positionPlus);
		
		// One quad to the previous two points forms the wall.
		if (fill) {
			tri[indexTri] = indexVert - anzVertices;
			tri[indexTri+1] = indexVert - anzVertices + 1;
			tri[indexTri+2] = indexVert;
			tri[indexTri+3] = indexVert - anzVertices + 1;
			tri[indexTri+4] = indexVert + 1;
			tri[indexTri+5] = indexVert;
		}
		
		segment++;
		indexVert += anzVertices;
		if (fill) {
			indexTri += anzTri * 3;
		}
	}
}
