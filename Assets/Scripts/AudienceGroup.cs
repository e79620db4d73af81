/*
 * Places a row or arc of spectators at start-up. Each spectator is either a child instance of a
 * random prefab or a quad merged into one mesh on this object's MeshFilter. Start walks anzahl
 * slots: each slot stays empty, becomes an instance, or is recorded by BillboardAudience.
 * Afterwards, BillboardMesh writes four vertices and six indices per recorded billboard, and
 * CalculateMeshTangents finishes the mesh. The billboard arrays exist only when billboardQuota >
 * 0, the only case in which BillboardAudience can run.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AudienceGroup: MonoBehaviour {
	//Zuschauer
	public GameObject[] audience;
	public int anzahl;
	public float distance;
	public float radius;
	public float tollerance;
	public float tolleranceScale;
	public bool runEditor;
	
	public float billboardQuota; //0 - 100% Quote für die Billboardansicht
	
	public float billboardHeight = 1.7f;
	public float billboardWidth = 0.7f;
	
	private int anzBillboard;
	private int anzVert;
	private int anzTri;
	private Vector3[] vertices;
	private int[] tri;
	private Vector2[] uv;
	
	private Vector3[] billboardPosition;
	private Quaternion[] billboardRotation;
	private Vector3[] billboardScale;
	
	void Start () {
		// In the editor the spectators are only placed when runEditor is set.
		if (!Application.isPlaying && !runEditor) return;
		if (billboardQuota > 0) {
			billboardPosition = new Vector3[anzahl];
			billboardRotation = new Quaternion[anzahl];
			billboardScale = new Vector3[anzahl];
		}
		float inkl = 0;
	
		int random;
		GameObject zuschauer;
		float scaleX;
		float scaleY;
		float di;
	
		// Slots lie on a circle around this object's position, and the first slot sits radius
		// units along its forward axis.
		Vector3 radiusVector = transform.rotation * new Vector3 (0, 0, radius);
		Vector3 zuschauerPosition = transform.position + radiusVector;
		Quaternion rotAdd = Quaternion.identity;
	
		//Zuschauer platzieren
		for (int i = 0; i < anzahl; i++) {
			// The value one past the last prefab index leaves the slot empty; with 3 prefabs, one
			// slot in 4 stays free.
			random = Random.Range(0, audience.Length + 1);
			
			//nur x von x Zuschauer sollen am Rand des Kurvenradius mit stehen
			if (random < audience.Length) {
				scaleX = Random.Range(1 - tolleranceScale, 1 + tolleranceScale);
				scaleY = Random.Range(1 - tolleranceScale, 1 + tolleranceScale);
			
				// The quota is compared with a roll in 0..1, so 0.3 makes about 30% of the filled
				// slots billboards.
				if (Random.Range(0, 1f) < billboardQuota) {
					// Stored in this object's local space (rotation removed, scale ignored), the
					// space the mesh vertices use.
					BillboardAudience(Quaternion.Inverse(transform.rotation) * (zuschauerPosition - transform.position), rotAdd, scaleX, scaleY);
				} else {
					zuschauer = Instantiate (audience[random], zuschauerPosition, transform.rotation * rotAdd) as GameObject;
					// Turns the spectator round so that, for a positive radius, it faces the
					// circle's centre.
					zuschauer.transform.Rotate(new Vector3(0, 180, 0));
					zuschauer.transform.localScale = new Vector3(scaleX, scaleY, scaleX);
					zuschauer.transform.parent = gameObject.transform;
					zuschauer.layer = gameObject.layer;
				}
			}
			
			// Empty slots advance too, which leaves gaps. With radius 0 the step runs along the
			// right axis. On an arc, the step is an arc length turned into degrees; distance 1 and
			// radius 20 give about 2.86° per slot.
			di = distance + Random.Range(-tollerance, tollerance);
			if (radius == 0) {
				zuschauerPosition = zuschauerPosition + transform.right * di;
			} else {
				inkl += (di / radius) * 180 / Mathf.PI;
				rotAdd = Quaternion.Euler(0, inkl, 0);
				zuschauerPosition = transform.position + rotAdd * radiusVector;
			}
		}
		
		//Mesh erstellen falls Billboards gewünscht sind
		if (anzBillboard > 0) {
			// Each billboard takes 4 vertices and 2 triangles, so billboard i writes from vertex
			// i*4 and index i*6.
			anzVert = anzBillboard * 4;
			anzTri = anzBillboard * 2;
			vertices = new Vector3[anzVert];
			tri = new int[anzTri * 3];
			uv = new Vector2[anzVert];
			
			for (int i = 0; i < anzBillboard; i++) {
				BillboardMesh(billboardPosition[i], billboardRotation[i], billboardScale[i], i * 4, i * 6);
			}
			
			MeshFilter mf = GetComponent<MeshFilter>();
			Mesh m = new Mesh();
			mf.mesh = m;
			m.vertices = vertices;
			m.triangles = tri;
			m.uv = uv;
			m.RecalculateNormals();
			CalculateMeshTangents(m);
		}
	}
	
	void BillboardAudience (Vector3 position, Quaternion rotation, float scaleX, float scaleY) {
		billboardPosition[anzBillboard] = position;
		billboardRotation[anzBillboard] = rotation;
		billboardScale[anzBillboard] = new Vector3(scaleX, scaleY, 1);
		anzBillboard++;
	}
	
	/// <summary>
	/// Picks a random atlas cell for each billboard; Random.Range(0, 7) yields 0–6, so the cell at
	/// u 0.75, v 0 is not used.
	/// </summary>
	void BillboardMesh (Vector3 position, Quaternion rotation, Vector3 scale, int indexVert, int indexTri) {
		//Model
		int random = Random.Range(0, 7); //0 - Applaus, 1 - Klatschen, 2 - Klatschmodel2, 3 - Klingelmodell, 4 - Siegermodell, 5 - Siegermodel2, 6 - Siegermodel3
		float u;
		float v = 0.5f;
		
		float[] uArray = new float[] {0f, 0.25f, 0.5f, 0.75f, 0f, 0.25f, 0.5f, 0.75f};
		float[] vArray = new float[] {0.5f, 0.5f, 0.5f, 0.5f, 0f, 0f, 0f, 0f};
		u = 0.25f;
		
		//Position
		float width = billboardWidth * scale.x;
		float height = billboardHeight * scale.y;
		
		Vector3 wa = new Vector3(width / 2, 0, 0);
		Vector3 ha = new Vector3(0, height, 0);
		
		vertices[indexVert] = position + rotation * -wa;
		vertices[indexVert + 1] = position + rotation * wa;
		vertices[indexVert + 2] = position + rotation * (-wa + ha);
		vertices[indexVert + 3] = position + rotation * (wa + ha);
		
		// The triangles (0,2,1) and (2,3,1), counted from indexVert, share one diagonal.
		tri[indexTri] = indexVert;
		tri[indexTri + 1] = indexVert + 2;
		tri[indexTri + 2] = indexVert + 1;
		tri[indexTri + 3] = indexVert + 2;
		tri[indexTri + 4] = indexVert + 3;
		tri[indexTri + 5] = indexVert + 1;

		uv[indexVert] = new Vector2(uArray[random], vArray[random]);
		uv[indexVert + 1] = new Vector2(uArray[random] + u, vArray[random]);
		uv[indexVert + 2] = new Vector2(uArray[random], vArray[random] + v);
		uv[indexVert + 3] = new Vector2(uArray[random] + u, vArray[random] + v);
	}
	
	/// <summary>
	/// Sums u and v directions per triangle onto each vertex, then makes the tangent perpendicular
	/// to the normal, with a handedness sign in w; it needs the normals from RecalculateNormals.
	/// </summary>
	void CalculateMeshTangents( Mesh mesh ) {
		//speed up math by copying the mesh arrays
		int[] triangles = mesh.triangles;
		Vector3[] vertices = mesh.vertices;
		Vector2[] uv = mesh.uv;
		Vector3[] normals = mesh.normals;
		
		//variable definitions
		int triangleCount = triangles.Length; 
		int vertexCount = vertices.Length;
		
		Vector3[] tan1 = new Vector3[vertexCount];
		Vector3[] tan2 = new Vector3[vertexCount];
		
		Vector4[] tangents = new Vector4[vertexCount];
		
		for (long a = 0; a < triangleCount; a += 3) {
			long i1 = triangles[a + 0];
			long i2 = triangles[a + 1];
			long i3 = triangles[a + 2];
			
			Vector3 v1 = vertices[i1];
			Vector3 v2 = vertices[i2];
			Vector3 v3 = vertices[i3];
			
			Vector2 w1 = uv[i1];
			Vector2 w2 = uv[i2];
			Vector2 w3 = uv[i3];
			
			float x1 = v2.x - v1.x;
			float x2 = v3.x - v1.x;
			float y1 = v2.y - v1.y;
			float y2 = v3.y - v1.y;
			float z1 = v2.z - v1.z;
			float z2 = v3.z - v1.z;
			
			float s1 = w2.x - w1.x;
			float s2 = w3.x - w1.x;
			float t1 = w2.y - w1.y;
			float t2 = w3.y - w1.y;
			
			float r = 1.0f / (s1 * t2 - s2 * t1);
			
			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);
			
			
			tan1[i1] += sdir;
			tan1[i2] += sdir;
			tan1[i3] += sdir;
			
			tan2[i1] += tdir;
			tan2[i2] += tdir;
			tan2[i3] += tdir;
		}
		for (long a = 0; a < vertexCount; ++a) {
			Vector3 n = normals[a];
			Vector3 t = tan1[a];
			
			Vector3.OrthoNormalize(ref n, ref t);
			tangents[a].x = t.x;
			tangents[a].y = t.y;
			tangents[a].z = t.z;
			
			tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
		}
		mesh.tangents = tangents;
	}
}
