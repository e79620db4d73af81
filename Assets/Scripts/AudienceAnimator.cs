/*
 * Drives one spectator. Start can build a single quad that shows one cell of a texture atlas,
 * picks a random mood, and schedules Animation with Invoke. Animation then reschedules itself on
 * every call and checks the distance to the tagged main camera. Near the camera, the 3D model
 * plays a clip chosen by mood; farther away, the quad replaces the model. Every Animation call
 * reads mainCamera, so Start must have found it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AudienceAnimator: MonoBehaviour {
	private GameObject mainCamera;
	
	private MeshRenderer meshRenderer;
	//Billboard Audience
	public GameObject audienceModel;
	/// <summary>
	/// Chooses the atlas cell in BillboardMesh; it indexes uArray and vArray there, so valid values
	/// are 0 to 7.
	/// </summary>
	public int model; //0 - Stehend, 1 - Sitzend, 2 - Tänzelnd, 3 - Freudentanz
	public bool billboard;
	/// <summary>
	/// True while the quad is shown instead of the model, so Animation switches renderers only when
	/// the camera crosses the range, not on every call.
	/// </summary>
	private bool billboardActive;
	private float billboardHeight = 1.7f;
	private float billboardWidth = 0.6f;
	
	private int mode; //0 - Random, 1 - Applaus, 2 - Feier
	private string[] animations = new string[] {"idle", "applause", "applause2", "celebration", "celebration2", "celebration3"}; //0 - idle, 1 - applause, 2 - applause2
	/// <summary>
	/// Clip durations in seconds, aligned by index with animations; Animation waits this long
	/// before choosing the next clip.
	/// </summary>
	private float[] length = new float[] {7.067f, 2.5f, 2.5f, 1.867f, 2.267f, 2.267f};
	private Vector3[] vertices;
	private int[] tri;
	private Vector2[] uv;
	
	void Start () {
		mainCamera = GameObject.FindWithTag("MainCamera");
		if (mainCamera == null) {
			Debug.Log ("Cannot find Main Camera");
		}
		if (billboard) {
			meshRenderer = GetComponent<MeshRenderer>();
			vertices = new Vector3[4];
			tri = new int[6];
			uv = new Vector2[4];
			
			BillboardMesh();
			
			MeshFilter mf = GetComponent<MeshFilter>();
			Mesh m = new Mesh();
			mf.mesh = m;
			m.vertices = vertices;
			m.triangles = tri;
			m.uv = uv;
			m.RecalculateNormals();
			CalculateMeshTangents(m);
		}
		
		// Integer roll from 0 to 99: 76–99 (24%) gives mode 2, 41–75 (35%) gives mode 1, and 0–40
		// keeps mode 0.
		int anim = Random.Range(0, 100);
	    if (anim > 75) {
			mode = 2;
		} else if (anim > 40) {
			mode = 1;
		}
		
		float zeit = 0;
		// Only mode 0 spectators start after a random delay of 0 to 4 seconds; the other modes
		// start at once.
		if (mode == 0) {
			zeit = Random.Range(zeit, 4);
		}
		
		Invoke ("Animation", zeit);
	}
	
	void Animation() {
		//Anzeige der 3D Statisten aktivieren falls in Reichweite
		if (Vector3.Distance (transform.position, mainCamera.transform.position) < 75) {
			int anim = 0;
			float minZeit = 0.02f;
			if (billboard && billboardActive) {
				meshRenderer.enabled = false;
				audienceModel.gameObject.SetActive(true);
				billboardActive = false;
			}
			// Mode 2 plays clip 5 or 2 with equal odds. Mode 1 rerolls 1 to 4 until the result is
			// not 2, which leaves clips 1, 3 or 4. Mode 0 keeps clip 0 but adds a random pause of
			// 0.02 to 1 second.
			if (mode == 2) {
				if (Random.Range(0, 100) > 50) {
					anim = 5;
				} else {
					anim = 2;
				}
			} else if (mode == 1) {
				do {
					anim = Random.Range(1, 5);
				} while (anim == 2 || anim == 5);
			} else {
				minZeit = Random.Range(minZeit, 1);
			}
			
			animation.Play(animations[anim]);
			// For example, clip 3 is chosen again 1.867 + 0.02 = 1.887 seconds later.
			Invoke ("Animation", length[anim] + minZeit);
		} else {
			//Billboard einblenden nur um einen kurzen Streckenteil zu überbrücken
			if (billboard && !billboardActive) {
				meshRenderer.enabled = true;		
				audienceModel.gameObject.SetActive(false);
				billboardActive = true;
			}
			// Out of range, only the distance is rechecked, every 2 seconds.
			Invoke ("Animation", 2);
		}
	}
	
	/// <summary>
	/// Builds a quad standing on the origin: vertices 0 and 1 are the bottom corners at ±width/2,
	/// and 2 and 3 are the same corners raised by the height. The atlas has 4 columns by 2 rows of
	/// 0.25 × 0.5, so model 5 maps u 0.25–0.5 and v 0–0.5.
	/// </summary>
	void BillboardMesh () {
		//Model
		float u = 0.25f;
		float v = 0.5f;
		
		float[] uArray = new float[] {0, 0.25f, 0.5f, 0.75f, 0, 0.25f, 0.5f, 0.75f};
		float[] vArray = new float[] {0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0};

		//Position
		Vector3 wa = new Vector3(billboardWidth / 2, 0, 0);
		Vector3 ha = new Vector3(0, billboardHeight, 0);
		
		vertices[0] = wa;
		vertices[1] = -wa;
		vertices[2] = wa + ha;
		vertices[3] = -wa + ha;
		
		tri[0] = 0;
		tri[1] = 2;
		tri[2] = 1;
		tri[3] = 2;
		tri[4] = 3;
		tri[5] = 1;

		uv[0] = new Vector2(uArray[model], vArray[model]);
		uv[1] = new Vector2(uArray[model] + u, vArray[model]);
		uv[2] = new Vector2(uArray[model], vArray[model] + v);
		uv[3] = new Vector2(uArray[model] + u, vArray[model] + v);
	}
	
	/// <summary>
	/// Reads mesh.normals, so it must run after RecalculateNormals.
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
			
			// Sets each triangle's edge vectors against its UV deltas: sdir is where u grows and
			// tdir where v grows, and both are summed onto the triangle's three vertices.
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
			
			// Makes the summed u direction unit length and perpendicular to the normal; w is -1
			// when the v direction opposes normal × tangent.
			Vector3.OrthoNormalize(ref n, ref t);
			tangents[a].x = t.x;
			tangents[a].y = t.y;
			tangents[a].z = t.z;
			
			tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
		}
		mesh.tangents = tangents;
	}
}
