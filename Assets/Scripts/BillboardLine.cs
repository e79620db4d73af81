/*
 * Builds a strip of anzahl upright quads laid end to end along the object's local x axis, each
 * length long and height tall. With a terrain, each bottom corner is dropped onto it so the strip
 * follows the ground. Start works out each segment's two base points, and Billboard writes the
 * quad straight into the shared arrays before they become the mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardLine : MonoBehaviour {
	public Terrain terrain;
	
	public int anzahl = 1;
	public float length;
	
	public float height;
	
	Vector3[] vertices;
	
	int[] tri;
	Vector3[] normals;
	Vector2[] uv;
	
	void Start () {
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		Mesh mesh = new Mesh();
		mf.mesh = mesh;
		
		vertices = new Vector3[4 * anzahl];
		tri = new int[6 * anzahl];
		normals = new Vector3[4 * anzahl];
		uv = new Vector2[4 * anzahl];
		
		for (int i=0; i < anzahl; i++) {
			//position :
			Vector3 position = new Vector3(length * i, 0, 0);
			// Segment i runs from length*i to length*(i+1); with length 2, segment 3 spans x 6 to
			// 8, and neighbors meet at the same x with separate vertices.
			Vector3 position2 = new Vector3(length * i + length, 0, 0);
			//auf opfer setzen :
			if (terrain) {
				// Both ends are sampled on their own, so a segment can slope between them.
				position = new Vector3(position.x, terrain.SampleHeight(transform.position + transform.rotation * position) + terrain.transform.position.y, position.z);
				position2 = new Vector3(position2.x, terrain.SampleHeight(transform.position + transform.rotation * position2) + terrain.transform.position.y, position2.z);
			}
			
			Billboard(i, position, position2, height);
		}
		
		mesh.vertices = vertices;
		mesh.triangles = tri;
		mesh.normals = normals;
		mesh.uv = uv;
	}
	
	void Billboard(int nr, Vector3 position1, Vector3 position2, float height) {
		
		int vertexIndex = nr * 4;
		int triIndex = nr * 6;
		Vector3 vHeight = new Vector3(0, height, 0);
		
		vertices[vertexIndex] = position1;
		vertices[vertexIndex+1] = position2;
		// The top edge sits height above each base corner and so follows the same slope.
		vertices[vertexIndex+2] = position1 + vHeight;
		vertices[vertexIndex+3] = position2 + vHeight;
		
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
