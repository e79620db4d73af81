/*
 * Builds one mesh of anzahl crossed-quad trees in a row along the object's local x axis, abstand
 * apart, each turned at random and with a jittered size, optionally set on a terrain. Start seeds
 * the generator, sizes the arrays and calls Einzel once per tree. Einzel takes the slot from index
 * and passes it to Billboard, which writes two planes through BillboardPlane.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardSeries : MonoBehaviour {
	public Terrain terrain;
	
	public int anzahl;
	/// <summary>
	/// Tree i stands at x = i*abstand; abstand 3 puts the fifth tree (i = 4) at x 12.
	/// </summary>
	public float abstand;
	
	public float treeWidth;
	public float treeHeight;
	
	public float tolleranceWidth;
	public float tolleranceHeight;
	
	public int randomize;
	
	/// <summary>
	/// Starts at 0 and rises once per Einzel call, reaching anzahl after the loop in Start.
	/// </summary>
	int index;
	
	Vector3[] vertices;
	int[] tri;
	Vector3[] normals;
	Vector2[] uv;
	
	void Start () {
		if (randomize != 0) {
			Random.seed = randomize;
		}
		
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		Mesh mesh = new Mesh();
		mf.mesh = mesh;
		
		vertices = new Vector3[8 * anzahl];
		tri = new int[12 * anzahl];
		normals = new Vector3[8 * anzahl];
		uv = new Vector2[8 * anzahl];
		
		for (int i=0; i < anzahl; i++) {
			Einzel(new Vector3(i * abstand, 0, 0));
		}
		
		mesh.vertices = vertices;
		mesh.triangles = tri;
		mesh.normals = normals;
		mesh.uv = uv;
	}
	
	void Einzel(Vector3 position) {
		
		float width;
		float height = treeHeight + Random.Range(-tolleranceHeight, tolleranceHeight);
		// Width keeps the treeWidth/treeHeight ratio of the jittered height, plus its own jitter.
		width = (treeWidth / treeHeight) * height + Random.Range(-tolleranceWidth, tolleranceWidth);
		
		// The point is taken into world space for sampling, and the terrain's own y is added to
		// the sampled height.
		if (terrain) position = new Vector3(position.x, terrain.SampleHeight(transform.position + transform.rotation * position) + terrain.transform.position.y, position.z);
		
		Billboard(index, position, Random.Range(0f, 90f), width, height);
		
		index++;
	}
	
	void Billboard(int nr, Vector3 position, float rotation, float width, float height) {
		Vector3 vHeight = new Vector3(0, height, 0);
		Vector3 vWidth = new Vector3(width/2, 0 , 0);
		
		Vector3 vWidth1 = Quaternion.Euler(0, rotation, 0) * vWidth;
		Vector3 vWidth2 = Quaternion.Euler(0, rotation + 90, 0) * vWidth;
		
		// Tree nr owns planes 2nr and 2nr+1, that is 8 vertices and 12 indices.
		BillboardPlane(nr*2, position, vWidth1, vHeight);
		BillboardPlane(nr*2+1, position, vWidth2, vHeight);
	}
	
	void BillboardPlane(int nr, Vector3 position, Vector3 vWidth, Vector3 vHeight) {
		int vertexIndex = nr * 4;
		int triIndex = nr * 6;
		
		vertices[vertexIndex] = position - vWidth;
		vertices[vertexIndex+1] = position + vWidth;
		vertices[vertexIndex+2] = position - vWidth + vHeight;
		vertices[vertexIndex+3] = position + vWidth + vHeight;
		
		tri[triIndex] = vertexIndex;
		tri[triIndex+1] = vertexIndex+2;
		tri[triIndex+2] = vertexIndex+1;
		
		tri[triIndex+3] = vertexIndex+2;
		tri[triIndex+4] = vertexIndex+3;
		tri[triIndex+5] = vertexIndex+1;
		
		normals[vertexIndex] = -Vector3.forward;
		normals[vertexIndex+1] = -Vector3.forward;
		normals[vertexIndex+2] = -Vector3.forward;
		normals[vertexIndex+3] = -Vector3.forward;
		
		uv[vertexIndex] = new Vector2(0, 0);
		uv[vertexIndex+1] = new Vector2(1, 0);
		uv[vertexIndex+2] = new Vector2(0, 1);
		uv[vertexIndex+3] = new Vector2(1, 1);
	}
}
