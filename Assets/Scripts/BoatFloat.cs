/*
 * Floats a rigidbody boat on a water surface found by tag, applying buoyancy and speed-dependent
 * drag every physics step while trigger contacts show the boat is in the water. Each step also
 * keeps a flat water plane and two foam particle systems under the hull at water level. Awake
 * moves the boat to boatMaster's horizontal position and rotation and resets boatMaster to the
 * origin. Start then configures the rigidbody.
 */
using UnityEngine;

public class BoatFloat : MonoBehaviour {

    public GameObject boatMaster;
    public GameObject boatModel;
    public GameObject waterFlat;
    public GameObject foamEngine;
    public GameObject foamFloor;
    
    /// <summary>
    /// Count of overlapped WaterSurface-tagged triggers; waterInside turns false only when it drops
    /// back to zero.
    /// </summary>
    public int collidersTriggered = 0;

    public float mass = 2000;
    public float waterDragFactor = 8f;
    public float angularDrag = .5f;
    public float cogY = -0.5f;
    
    public float volume = 12000f;
    public Vector3 size = new Vector3 (2, 2, 6.5f);
    /// <summary>
    /// Local drag per axis: high sideways (x) and vertically (y), low along the hull (z).
    /// </summary>
    private Vector3 drag = new Vector3 (6.0f, 4.0f, .2f);
    
    WaterSurface waterSurface;
    
    private bool waterInside = true;
	
	void Awake()
	{
		Debug.Log("Static Awake");
		GameObject go = GameObject.FindWithTag("WaterSurface");
		if(go != null)
		{
			waterSurface = go.GetComponent<WaterSurface>();
		}
        if(waterSurface == null)
        {
            Debug.Log("Cannot find 'WaterSurface' script");
        }

        InitPosition();
	}
	
    void Start()
    {
        rigidbody.mass = mass;
        rigidbody.drag = 0.05f;
        rigidbody.angularDrag = angularDrag;
        rigidbody.centerOfMass = new Vector3(0f,cogY,0f);
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
    }
    
    void FixedUpdate()
    {
        float waterlevel = waterSurface.collider.bounds.max.y;
        float height = transform.position.y - waterlevel;
        // Submerged fraction from 0 to 1, treating the hull as size.y tall around its position,
        // e.g. size.y 2 with the position 0.5 below the level gives (0.5+1)/2 = 0.75.
        float perSubmerged = Mathf.Clamp01((-height + 0.5f*size.y)/size.y);
        float speed = Vector3.Dot(rigidbody.velocity, transform.forward);
        
        waterFlat.transform.position = new Vector3(transform.position.x,waterlevel,transform.position.z);
        waterFlat.transform.rotation = Quaternion.LookRotation(new Vector3(transform.forward.x, 0, transform.forward.z));
        
        // Engine foam sits 4.65 units behind the centre along the flattened heading, just above
        // the water.
        foamEngine.transform.position = new Vector3(transform.position.x,waterlevel+0.02f,transform.position.z) - 4.65f * waterFlat.transform.forward;
        if(waterInside)
        {
            foamEngine.particleSystem.startColor = new Color(1f,1f,1f,0.1f);
        }
        else
        {
            foamEngine.particleSystem.startColor = new Color(1f,1f,1f,0f);
        }
        foamFloor.transform.position = new Vector3(transform.position.x,waterlevel+0.02f,transform.position.z);
        foamFloor.particleSystem.startSize = 2f + Mathf.Abs(speed)/12f;
        foamFloor.particleSystem.emissionRate = 100f;
        
        // Out of the water only the visuals update; no buoyancy or drag is applied.
        if(!waterInside)
        {
            return;
        }
        
        // buoyancy
        Vector3 displacementPos = transform.TransformPoint(-new Vector3(transform.right.y*size.x*0.5f,0,transform.forward.y*size.z*0.5f));
        // Lift is volume times the submerged fraction against gravity; the lift point is shifted
        // opposite to how far the right and forward axes point up, so a tilted hull gets a
        // levelling torque, and it is then moved by the surface's wavePosition.
        rigidbody.AddForceAtPosition(-volume*perSubmerged*Physics.gravity,  displacementPos + waterSurface.wavePosition);
        
        // calc local velocity and apply proper drag
        Vector3 worldVelocity = rigidbody.velocity;
        Vector3 localVelocity = transform.InverseTransformDirection(worldVelocity);
        Vector3 localDragForce = -Vector3.Scale(localVelocity, drag);
        
        // height above water
        float halfHeight = Mathf.Abs(transform.forward.y)*size.z*0.5f + Mathf.Abs(transform.up.y)*size.y*0.5f;
        Vector3 submergedDragPos = new Vector3(transform.position.x, waterlevel - halfHeight, transform.position.z);
        
        // Quadratic drag scaled by perSubmerged from 1 out of the water up to waterDragFactor,
        // e.g. half submerged with factor 8 gives 4.5.
        rigidbody.AddForceAtPosition(transform.TransformDirection(localDragForce)*rigidbody.velocity.magnitude*(1+perSubmerged*(waterDragFactor-1)), submergedDragPos);
        rigidbody.AddForce(transform.TransformDirection(localDragForce)*500f);
    }
    
    void OnTriggerEnter (Collider other) 
    {
        if(other.tag == "WaterSurface")
        {
            collidersTriggered ++;
            waterInside = true;
        }
    }
       
    void OnTriggerExit (Collider other) 
    {
        if(other.tag == "WaterSurface")
        {
            collidersTriggered --;
            if(collidersTriggered == 0)
            {
                waterInside = false;
            }
        }
    }

    /// <summary>
    /// Takes over boatMaster's placement: the boat gets its x, z and rotation but keeps its own y,
    /// and boatMaster is reset to the origin and identity rotation.
    /// </summary>
    private void InitPosition()
    {
        Vector3 pos = boatMaster.transform.position;
        Quaternion rot = boatMaster.transform.rotation;

        boatMaster.transform.position = Vector3.zero;
        boatMaster.transform.rotation = Quaternion.identity;
        
        transform.position = new Vector3(pos.x,transform.position.y,pos.z);
        transform.rotation = rot;

    }
}
