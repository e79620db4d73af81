/*
 * Snaps the object onto the assigned terrain's surface once at start, in edit mode too; nothing
 * moves if no terrain is set.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class TerrainHeight : MonoBehaviour {
 
    public Terrain terrain;
 
    void Start () {
        if ( terrain ) {
            // SampleHeight is relative to the terrain, so the terrain's own y is added; x and z
            // stay unchanged.
            transform.position = new Vector3(
                transform.position.x, terrain.SampleHeight ( transform.position ) + terrain.transform.position.y, transform.position.z
            );
        }
    }
}
