/*
 * Draws a flickering lightning bolt as a 12-point line from pos1 up to the height of pos2. Start
 * creates the LineRenderer, precomputes multiples of move and schedules Flash after a random
 * pause. Flash activates the bolt and sets kink offsets, retarget times and an end time. While the
 * bolt is active, Update re-randomises the kinks and jitters interior points. When the end time
 * passes, Update hides the line and schedules the next Flash, so flashes never overlap.
 */
using UnityEngine;

public class FlashController : MonoBehaviour {
	public Material material;
	public float size;
	public Vector3 pos1;
	public Vector3 pos2;
	
	public float move = 0.1f;
	public float timeDurationMin = 0.3f;
	public float timeDurationMax = 1.5f;
	public float timePauseMin = 1.0f;
	public float timePauseMax = 15.0f;
	
	/// <summary>
	/// Must match the length of pos_x.
	/// </summary>
	private int anzahl = 12;
	
	/// <summary>
	/// pos_x holds sideways offsets per point; entries 0 and 11 are never changed, so both ends
	/// stay on pos1's x and z.
	/// </summary>
	private float[] pos_x = new float[12];
	private float timeEnd;
	private bool active;
	private float t1;
	private float t2;
	private float t3;
	private float m1;
	private float m2;
	private float m5;
	private float m25;
	private float m02;
	private float m001;
	
	// Use this for initialization
	void Start () {
		LineRenderer line = gameObject.AddComponent<LineRenderer>();
		line.material = material;
		line.SetWidth(size, size);
		line.SetVertexCount(anzahl);
		
		m1 = move;
		m2 = move*2;
		m5 = move*5;
		m25 = move*2.5f;
		m02 = move*0.2f;
		m001 = move*0.01f;
		
		Invoke("Flash", Random.Range(timePauseMin, timePauseMax));
	}
	
	// Update is called once per frame
	void Update () {
		if(active) {
			if(Time.time > t1) {
				pos_x[4] = Random.Range(-m5, m5);
				// The neighbours of each peak fall back 1 to 2 move toward zero from it, forming a
				// sharp kink.
				pos_x[3] = pos_x[4] - Random.Range(m1, m2) * Mathf.Sign(pos_x[4]);
				pos_x[5] = pos_x[4] - Random.Range(m1, m2) * Mathf.Sign(pos_x[4]);
				t1 = Time.time + Random.Range(0.05f, 0.1f);
			}
			if(Time.time > t2) {
				pos_x[8] = Random.Range(-m5, m5);
				pos_x[7] = pos_x[8] - Random.Range(m1, m2) * Mathf.Sign(pos_x[8]);
				pos_x[9] = pos_x[8] - Random.Range(m1, m2) * Mathf.Sign(pos_x[8]);
				t2 = Time.time + Random.Range(0.05f, 0.1f);
			}
			if(Time.time > t3) {
				pos_x[6] = Random.Range(-m25, m25);
				t3 = Time.time + Random.Range(0.05f, 0.1f);
			}
			
			// This is the component added in Start.
			LineRenderer line = GetComponent<LineRenderer>();
			Vector3 position = pos1;
			for(int i=0; i<anzahl; ++i) {
				if(i > 0 && i < anzahl-1) {
					// Interior points jitter by up to 0.2 move and drift 0.01 move toward zero
					// each frame.
					pos_x[i] += Random.Range(-m02, m02) - Mathf.Sign(pos_x[i]) * m001;
				}
				position.x = pos1.x + pos_x[i];
				// z takes the same offset from pos1's depth, so the bolt zigzags diagonally in the xz plane.
				position.z = pos1.z + pos_x[i];
				line.SetPosition(i, position);
				// Height rises evenly; with pos1.y 0 and pos2.y 11, each point climbs by 1.
				position.y += (pos2.y - pos1.y) / (anzahl-1);
			}
			line.enabled = true;
			
			if(Time.time > timeEnd) {
				active = false;
				line.enabled = false;
				Invoke("Flash", Random.Range(timePauseMin, timePauseMax));
			}
		}
	}
	
	void Flash() {
		active = true;
		pos_x[4] = Random.Range(-m5, m5);
		// At start the neighbours sit 1 to 2 move on the opposite side of zero from the peak,
		// while Update later places them relative to the peak.
		pos_x[3] = - Random.Range(m1, m2) * Mathf.Sign(pos_x[4]);
		pos_x[5] = - Random.Range(m1, m2) * Mathf.Sign(pos_x[4]);
		pos_x[8] = Random.Range(-m5, m5);
		pos_x[7] = - Random.Range(m1, m2) * Mathf.Sign(pos_x[8]);
		pos_x[9] = - Random.Range(m1, m2) * Mathf.Sign(pos_x[8]);
		pos_x[6] = Random.Range(-m25, m25);
		// The first retargets come sooner than later ones, 0.025–0.05 s against 0.05–0.1 s.
		t1 = Time.time + Random.Range(0.025f, 0.05f);
		t2 = Time.time + Random.Range(0.025f, 0.05f);
		t3 = Time.time + Random.Range(0.025f, 0.05f);
		timeEnd = Time.time + Random.Range(timeDurationMin, timeDurationMax);
	}
}
