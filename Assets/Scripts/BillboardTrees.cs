/*
 * Builds, in Start, one static mesh of crossed tree billboards spread over a rectangle according
 * to the brightness of a grayscale density map. A first pass over every pixel adds up the expected
 * tree count to size the vertex, triangle, normal and uv arrays. A second pass calls Region per
 * pixel to place trees by chance. A loop of Einzel calls then fills the remaining slots at random
 * points on non-black pixels. Both paths write through Billboard and BillboardPlane into the
 * shared arrays, at slots derived from the running index.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardTrees : MonoBehaviour {

	public Terrain terrain = null;
	public Texture2D map = null;
	public Vector2 area;
	public float treeWidth;
	public float treeHeight;
	public float tolleranceWidth;
	public float tolleranceHeight;
	public int randomize = 0;
	public float dichte = 0.01f;
	
	/// <summary>
	/// Number of trees the arrays are sized for: the truncated sum of grayscale times pixelDichte
	/// over all pixels.
	/// </summary>
	private int anzahl;
	/// <summary>
	/// Next free tree slot; Region and Einzel advance it, and Start's fill loop runs until it
	/// reaches anzahl.
	/// </summary>
	private int index;
	private Vector3[] vertices;
	private int[] tri;
	private Vector3[] normals;
	private Vector2[] uv;
	
	// Use this for initialization
	void Start () 
	{
		float anzahlSumme = 0f;
		// A nonzero randomize makes the placement repeatable; zero leaves the generator unseeded
		// here.
		if(randomize != 0) Random.seed = randomize;
		
		Vector3 pos;
		MeshFilter mf = GetComponent<MeshFilter>();
		Mesh m = new Mesh();
		mf.mesh = m;
		
		// World size of one map pixel, e.g. an area of 1000x500 over a 100x50 map gives 10x10.
		Vector2 bereich = new Vector2(area.x/map.width,area.y/map.height);
		// Expected trees for a fully white pixel, i.e. density per unit area times pixel area,
		// e.g. 0.01*10*10 = 1.
		float pixelDichte = dichte * bereich.x * bereich.y;
		for(int h = 0; h < map.height; h++)
		{
			for(int w = 0; w < map.width; w++)
			{
				anzahlSumme += map.GetPixel(w,h).grayscale * pixelDichte;
			}
		}
		anzahl = (int)anzahlSumme;
		// Each tree is two quads of four vertices and two triangles (six indices), so 8 vertices
		// and 12 indices per tree.
		vertices = new Vector3[8*anzahl];
		tri = new int[12*anzahl];
		normals = new Vector3[8*anzahl];
		uv = new Vector2[8*anzahl];
		for(int h = 0; h < map.height; h++)
		{
			for(int w = 0; w < map.width; w++)
			{
				Region(new Vector3(bereich.x*w, 0f, bereich.y*h), bereich, 
				       map.GetPixel(w,h).grayscale * pixelDichte);
			}
		}	
		// Region fills fewer than anzahl slots by chance, so random points are drawn until every
		// slot is used; an all-black map gives anzahl 0 and skips this loop.
		while(index < anzahl)
		{
			pos = new Vector3(Random.Range(0f,area.x), 0f, Random.Range(0f,area.y));
			if(map.GetPixel((int)(pos.x/area.x*map.width), (int)(pos.z/area.y*map.height)).grayscale > 0f)
			{
				Einzel(pos);
			}
		}
		// Triangles are assigned after vertices so that every index is already in range.
		m.vertices=vertices;
		m.triangles=tri;
		m.normals=normals;
		m.uv=uv;
	}
	
	void Region(Vector3 position, Vector2 bereich, float dichte)
	{
		int texture;
		float width;
		float height;
		Vector3 pos;
		// Splits the expected count into n trials, each with a probability below 1, e.g. dichte
		// 2.4 gives 3 trials at 0.8, which keeps the expected count at 2.4.
		int n = (int)dichte + 1;
		dichte /= n;
		for(int b = 0; b < n; b++)
		{
			// The index check keeps the fixed-size arrays from overflowing when chance places more
			// trees than anzahl.
			if(Random.value < dichte && index < anzahl)
			{
				if(Random.value < 0.5f)
				{
					texture = 1;
				}
				else
				{
					texture = 2;
				}
				height = treeHeight + Random.Range(-tolleranceHeight,tolleranceHeight);
				// Width scales with the sampled height to keep the base aspect ratio, then gets
				// its own jitter.
				width = treeWidth/treeHeight*height  + Random.Range(-tolleranceWidth,tolleranceWidth);
				pos = position + new Vector3(Random.Range(0f,bereich.x), 0f, Random.Range(0f,bereich.y));
				if(terrain)
				{
					// The terrain is sampled at the point moved into world space by this
					// transform, while the stored position stays local with the sampled height
					// plus the terrain's base y.
					pos = new Vector3(pos.x, terrain.SampleHeight(transform.position + transform.rotation * pos) + terrain.transform.position.y, pos.z);
				}
				Billboard(index, pos, Random.Range(0f,90f), width, height, texture);
				index++;
			}
		}
	}

	/// <summary>
	/// Places one tree at an already chosen position, sized like Region's trees but with no chance
	/// test or index check, so the caller must keep index below anzahl.
	/// </summary>
	void Einzel(Vector3 position)
	{
		int texture;
		float width;
		float height;

		if(Random.value < 0.5f)
		{
			texture = 1;
		}
		else
		{
			texture = 2;
		}
		height = treeHeight + Random.Range(-tolleranceHeight,tolleranceHeight);
		width = treeWidth/treeHeight*height + Random.Range(-tolleranceWidth,tolleranceWidth);
		if(terrain)
		{
			position = new Vector3(position.x, terrain.SampleHeight(transform.position + transform.rotation * position) + terrain.transform.position.y, position.z);
		}
		Billboard(index, position, Random.Range(0f,90f), width, height, texture);
		index++;
	}
	
	/// <summary>
	/// Two vertical quads crossed at right angles with a random yaw of 0 to 90 degrees; tree nr
	/// owns quad slots 2nr and 2nr+1.
	/// </summary>
	void Billboard(int nr, Vector3 position, float rotation, float width, float height, int texture)
	{
		Vector3 vHeight = new Vector3(0, height, 0);
		Vector3 vWidth = new Vector3(width/2, 0, 0);
		Vector3 vW1 = Quaternion.Euler(0, rotation, 0) * vWidth;
		Vector3 vW2 = Quaternion.Euler(0, rotation+90, 0) * vWidth;
		BillboardPlane(nr * 2, position, vW1, vHeight, texture);
		BillboardPlane(nr * 2 + 1, position, vW2, vHeight, texture);
	}
	
	void BillboardPlane(int nr, Vector3 position, Vector3 vWidth, Vector3 vHeight, int texture)
	{
		// Quad nr owns vertices 4nr..4nr+3 and indices 6nr..6nr+5, e.g. tree 3's second quad is nr
		// 7, with vertices 28..31 and indices 42..47.
		int vertexIndex = nr*4;
		int triIndex = nr*6;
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
		// Texture 1 maps the left half of the texture (u 0 to 0.5); any other value maps the right
		// half.
		if(texture==1)
		{
			uv[vertexIndex]   = new Vector2(0f, 0f);
			uv[vertexIndex+1] = new Vector2(0.5f, 0f);
			uv[vertexIndex+2] = new Vector2(0f, 1f);
			uv[vertexIndex+3] = new Vector2(0.5f, 1f);	
		}
		else
		{
			uv[vertexIndex]   = new Vector2(0.5f, 0f);
			uv[vertexIndex+1] = new Vector2(1f, 0f);
			uv[vertexIndex+2] = new Vector2(0.5f, 1f);
			uv[vertexIndex+3] = new Vector2(1f, 1f);	
		}
	}
}
