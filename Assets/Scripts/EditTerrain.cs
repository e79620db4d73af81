/*
 * Editor context-menu action that raises prototypeIndex by 4 for every tree of this terrain lying
 * lower than wasser plus two meter units. It then writes the changed array back and logs the total
 * and changed counts.
 */
using UnityEngine;

public class EditTerrain : MonoBehaviour {
	private float wasser = 0.1953125f;
	private float meter = 0.001953125f;
	
	[ContextMenu("Test Context")]
	void TestContext() {
		Terrain terrain = (Terrain)GetComponent(typeof(Terrain));
		TerrainData tData = terrain.terrainData;
		TreeInstance[] treeInstances = tData.treeInstances;
		int cntOut = 0;
		
		for(int i=0; i<tData.treeInstances.Length; ++i) {
			if(treeInstances[i].position.y < wasser+meter+meter) {
				cntOut++;
				treeInstances[i].prototypeIndex += 4;
			}
		}
		// The changes take effect only once the edited array is assigned back to the terrain data.
		tData.treeInstances = treeInstances;
		
		Debug.Log("Anzahl Bäume: " + tData.treeInstances.Length.ToString());
		Debug.Log("Anzahl Bäume unter Testhöhe: " + cntOut.ToString());
	}
}
