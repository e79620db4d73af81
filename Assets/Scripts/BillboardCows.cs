/*
 * Scatters single upright quads at random over a rectangle into one mesh, optionally setting each
 * on a terrain and turning it along the slope, and gives each one of four texture variants. Start
 * fills the shared vertex, triangle and UV arrays through Billboard and BillboardPlane and hands
 * them to the mesh. Only then does Unity recalculate normals, and CalculateMeshTangents derives
 * tangents from those normals, the positions and the UVs, so this order has to stay.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardCows : MonoBehaviour {
	public Terrain terrain;
	
	/// <summary>
	/// Number of quads; each takes 4 vertices and 6 triangle indices.
	/// </summary>
	public int anzahl = 1;
	/// <summary>
	/// Half-extents: positions range from -area to +area on each axis.
	/// </summary>
	public Vector2 area;
	public float size;
	
	public float tollerance;
	
	public int randomize;
	
	Vector3[] vertices;
	
	int[] tri;
	Vector2[] uv;
	
	void Start () {
		if (randomize != 0) {
			Random.seed = randomize;
		}
		
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		Mesh mesh = new Mesh();
		mf.mesh = mesh;
		
		vertices = new Vector3[4 * anzahl];
		tri = new int[6 * anzahl];
		uv = new Vector2[4 * anzahl];
		
		for (int i=0; i < anzahl; i++) {
			// groesse :
			float width = (size + Random.Range(-tollerance, tollerance))*2;
			float height = size + Random.Range(-tollerance, tollerance);
		
			//position :
			Vector3 position = new Vector3(Random.Range(-area.x, area.x), 0, Random.Range(-area.y,area.y));
			//auf opfer setzen :
			if (terrain) 
				position = new Vector3(position.x, terrain.SampleHeight(transform.position + transform.rotation * position) + terrain.transform.position.y, position.z);
			
			// Rotation samples the terrain, so without one the quad stays upright.
			Billboard(i, position, terrain ? Rotation(position) : Quaternion.identity, width, height, Random.Range(0,4));
		}
		
		mesh.vertices = vertices;
		mesh.triangles = tri;
		mesh.uv = uv;
		// Must run before CalculateMeshTangents, which reads mesh.normals.
		mesh.RecalculateNormals();
		CalculateMeshTangents(mesh);
	}
	
	void Billboard(int nr, Vector3 position, Quaternion rotation, float width, float height, int texture) {
		Vector3 vHeight = new Vector3(0, height, 0);
		Vector3 vWidth = new Vector3(width/2, 0 , 0);
		
		// Only the width axis is turned; vHeight stays along local y, so the quad stays upright on
		// a slope.
		Vector3 vWidth1 = rotation * vWidth;
		
		BillboardPlane(nr, position, vWidth1, vHeight, texture);
	}
	
	void BillboardPlane(int nr, Vector3 position, Vector3 vWidth, Vector3 vHeight, int texture) {
		int vertexIndex = nr * 4;
		int triIndex = nr * 6;
		// Random.Range(0,4) gives 0 to 3; textureIndex picks a pair of entries from tX and tY.
		int textureIndex = texture * 2;
		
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
		
		// Traced: 0 gives u 0 to 1 and v 0.5 to 1 (upper half), 1 the upper half with u reversed,
		// 2 gives v 0 to 0.5 (lower half), and 3 the lower half with u reversed.
		float[] tX = new float[]{0,1,1,0,0,1,1,0};
		float[] tY = new float[]{0.5f,1,0.5f,1,0,0.5f,0,0.5f};
		
		uv[vertexIndex] = new Vector2(tX[textureIndex], tY[textureIndex]);
		uv[vertexIndex+1] = new Vector2(tX[textureIndex+1], tY[textureIndex]);
		uv[vertexIndex+2] = new Vector2(tX[textureIndex], tY[textureIndex+1]);
		uv[vertexIndex+3] = new Vector2(tX[textureIndex+1], tY[textureIndex+1]);
		
	}
	
	Quaternion Rotation(Vector3 position) {
		// Heights are sampled one unit further along world x, and along z below; the difference
		// from the point's own height is the slope per unit.
		float dX = terrain.SampleHeight(transform.position + transform.rotation * position + new Vector3(1, 0, 0)) + terrain.transform.position.y - position.y;
		Vector3 dirX = new Vector3(1, dX, 0);
		float dZ = terrain.SampleHeight(transform.position + transform.rotation * position + new Vector3(0, 0, 1)) + terrain.transform.position.y - position.y;
		Vector3 dirZ = new Vector3(0, dZ, 1);
		
		// cross(dirZ, dirX) is (-dX, 1, -dZ), the upward surface normal; crossing it with up gives
		// (dZ, 0, -dX), a level line on the slope. Ground rising 0.5 per unit along x gives (0, 0,
		// -0.5), so the quad's width turns from the transform's right to run along z, across the
		// slope.
		return Quaternion.FromToRotation(transform.rotation * Vector3.right, Vector3.Cross(Vector3.Cross(dirZ, dirX), Vector3.up));
	}
	
	/// <summary>
	/// For each triangle it solves for the directions in which u (sdir) and v (tdir) grow, sums
	/// them onto the triangle's three vertices, then makes the u direction perpendicular to each
	/// normal and stores in w whether v runs along cross(n, t) or against it.
	/// </summary>
	void CalculateMeshTangents(Mesh mesh)
	{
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
	 
	        // Inverts the determinant of the triangle's two UV edges, used to solve for sdir and
	        // tdir.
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
	 
	    for (long a = 0; a < vertexCount; ++a)	{
	        Vector3 n = normals[a];
	        Vector3 t = tan1[a];
	        
	        Vector3.OrthoNormalize(ref n, ref t);
	        tangents[a].x = t.x;
	        tangents[a].y = t.y;
	        tangents[a].z = t.z;
	 		
	        // A reversed u flips t and so cross(n, t) but not tan2, so mirrored and unmirrored
	        // variants get opposite signs.
	        tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
	    }
	 
	    mesh.tangents = tangents;
	}
}
