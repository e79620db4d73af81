/*
 * Scatters crossed-quad bushes over a rectangle and builds them into one mesh on this object's
 * MeshFilter, with a grayscale map texture setting how many fall on each map cell. Start first
 * sums the map to fix the total anzahl and sizes every array from it. It then runs Region once per
 * pixel to place bushes by chance, and calls Einzel at random points on non-black pixels until
 * index reaches anzahl. Region and Einzel share index as the next free bush slot, and Billboard
 * and BillboardPlane write that slot's geometry.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardBushes : MonoBehaviour {
	public Terrain terrain;
	
	public Texture2D map;
	public Vector2 area;
	
	/// <summary>
	/// Expected bushes per unit of area on a fully white pixel; each pixel's grayscale scales it
	/// down.
	/// </summary>
	public float dichte = 0.01f;
	
	public float treeWidth;
	public float treeHeight;
	
	public float tolleranceWidth;
	public float tolleranceHeight;
	
	public int randomize;
	
	/// <summary>
	/// Fixed in Start; all four arrays are sized from it, so index must stay below it.
	/// </summary>
	int anzahl;
	
	/// <summary>
	/// Next free bush slot, advanced by both Region and Einzel.
	/// </summary>
	int index;
	
	Vector3[] vertices;
	int[] tri;
	Vector3[] normals;
	Vector2[] uv;
	
	void Start () {
		float anzahlSumme = 0;
		// A nonzero randomize seeds Unity's shared generator so the same value repeats the same
		// layout; zero leaves the current state.
		if (randomize != 0) {
			Random.seed = randomize;
		}
		
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		Mesh mesh = new Mesh();
		mf.mesh = mesh;
		
		// Example: area 100x100 with a 10x10 map gives 10x10 units per pixel, so dichte 0.01 makes
		// a white pixel expect 1 bush and a 0.5 gray pixel 0.5.
		Vector2 pixelArea = new Vector2(area.x / map.width, area.y / map.height);
		float pixelDichte = dichte * pixelArea.x * pixelArea.y;
		
		
		for (int j=0; j < map.height; j++) {
		for (int i=0; i < map.width; i++) {
			anzahlSumme += map.GetPixel(i, j).grayscale * pixelDichte;
		}
		}
		
		// The summed expectation is truncated; each bush needs 8 vertices and 12 triangle indices
		// for its two quads.
		anzahl = (int)anzahlSumme;
		
		vertices = new Vector3[8 * anzahl];
		tri = new int[12 * anzahl];
		normals = new Vector3[8 * anzahl];
		uv = new Vector2[8 * anzahl];
		
		for (int j=0; j < map.height; j++) {
		for (int i=0; i < map.width; i++) {
			Region(new Vector3(pixelArea.x * i, 0, pixelArea.y * j), pixelArea, map.GetPixel(i, j).grayscale * pixelDichte);
		}
		}
		
		// Region's chance placement can fall short of anzahl; this loop tops up at uniform random
		// points, keeping only those whose map pixel has grayscale above zero.
		while (index < anzahl) {
			Vector3 position = new Vector3(Random.Range(0, area.x), 0, Random.Range(0, area.y));
			// The point is mapped back to a pixel by its fraction of area times the map size.
			if (map.GetPixel((int)(position.x/area.x * map.width), (int)(position.z/area.y * map.height)).grayscale > 0) {
				Einzel(position);
			}
		}
		
		mesh.vertices = vertices;
		mesh.triangles = tri;
		mesh.normals = normals;
		mesh.uv = uv;
	}
	
	void Region(Vector3 position, Vector2 bereich, float dichte) {
		// Splits the expected count into div trials, each with a probability below 1: an
		// expectation of 2.5 gives div 3 and 0.833 per trial, still 2.5 on average.
		int div = (int)dichte + 1;
		dichte /= div;
		
		for (int i=0; i < div; i++) {
		
			if ((Random.value < dichte) && (index < anzahl)) {
				int texture;
				// Texture 1 maps the lower half of the texture in BillboardPlane, texture 2 the
				// upper half.
				if (Random.value < 0.5f) texture = 1; else texture = 2;
				float height = treeHeight + Random.Range(-tolleranceHeight, tolleranceHeight);
				// Width follows height by the treeWidth/treeHeight ratio, then gets its own
				// jitter.
				float width = (treeWidth / treeHeight) * height + Random.Range(-tolleranceWidth, tolleranceWidth);
		
				Vector3 pos = position + new Vector3(Random.Range(0, bereich.x), 0, Random.Range(0, bereich.y));
				// The point is taken into world space to sample the terrain, and the terrain's y
				// is added because SampleHeight measures from the terrain's base.
				if (terrain) pos = new Vector3(pos.x, terrain.SampleHeight(transform.position + transform.rotation * pos) + terrain.transform.position.y, pos.z);
			
				Billboard(index, pos, Random.Range(0f, 90f), width, height, texture);
				
				index++;
			}
		}
	}
	
	/// <summary>
	/// Places one bush at a given point; it has no index check, as the loop in Start calls it only
	/// while index is below anzahl.
	/// </summary>
	void Einzel(Vector3 position) {
		int texture;
		if (Random.value < 0.5f) texture = 1; else texture = 2;
		
		float width;
		float height = treeHeight + Random.Range(-tolleranceHeight, tolleranceHeight);
		width = (treeWidth / treeHeight) * height + Random.Range(-tolleranceWidth, tolleranceWidth);
		
		if (terrain) position = new Vector3(position.x, terrain.SampleHeight(transform.position + transform.rotation * position) + terrain.transform.position.y, position.z);
		
		Billboard(index, position, Random.Range(0f, 90f), width, height, texture);
		
		index++;
	}
	
	void Billboard(int nr, Vector3 position, float rotation, float width, float height, int texture) {
		Vector3 vHeight = new Vector3(0, height, 0);
		Vector3 vWidth = new Vector3(width/2, 0 , 0);
		
		// The two planes stand at 90 degrees; the cross looks the same after another 90 degree
		// turn, so 0 to 90 covers every orientation.
		Vector3 vWidth1 = Quaternion.Euler(0, rotation, 0) * vWidth;
		Vector3 vWidth2 = Quaternion.Euler(0, rotation + 90, 0) * vWidth;
		
		// Bush nr owns planes 2nr and 2nr+1, that is vertices 8nr to 8nr+7 and indices 12nr to
		// 12nr+11.
		BillboardPlane(nr*2, position, vWidth1, vHeight, texture);
		BillboardPlane(nr*2+1, position, vWidth2, vHeight, texture);
	}
	
	void BillboardPlane(int nr, Vector3 position, Vector3 vWidth, Vector3 vHeight, int texture) {
		int vertexIndex = nr * 4;
		int triIndex = nr * 6;
		
		// Corners are bottom-left, bottom-right, top-left and top-right around the base point,
		// joined as triangles (0,2,1) and (2,3,1).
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

		// Every vertex gets -Vector3.forward, whatever the plane's rotation.
		normals[vertexIndex] = -Vector3.forward;
		normals[vertexIndex+1] = -Vector3.forward;
		normals[vertexIndex+2] = -Vector3.forward;
		normals[vertexIndex+3] = -Vector3.forward;
		
		
		if (texture == 1) {
		uv[vertexIndex] = new Vector2(0, 0);
		uv[vertexIndex+1] = new Vector2(1, 0);
		uv[vertexIndex+2] = new Vector2(0, 0.5f);
		uv[vertexIndex+3] = new Vector2(1, 0.5f);
		}
		else {
		uv[vertexIndex] = new Vector2(0, 0.5f);
		uv[vertexIndex+1] = new Vector2(1, 0.5f);
		uv[vertexIndex+2] = new Vector2(0, 1);
		uv[vertexIndex+3] = new Vector2(1, 1);
		
		}
	}
}
