/*
 * Steps rendering quality through levels 0 to 5, looking up pixel light count and the minimum and
 * maximum anisotropic filtering limits for the current level in three parallel tables. The
 * constructor applies level 1; QualityIncrease and QualityDecrease move one level only while
 * automatic is true. QualityMaximum applies the level 5 settings and turns automatic off without
 * changing level, and QualityNormal turns it back on and reapplies the stored level. Level 0
 * disables anisotropic filtering, and vSync is off below level 2 and on from level 2 up.
 */
using UnityEngine;

public class Quality {
	public int level;
	public int levelMax = 5;
	public int levelMin = 0;
	private bool automatic = true;
	
	/// <summary>
	/// Indexed by level, so each table needs levelMax + 1 = 6 entries; level 3 gives 2 pixel lights
	/// and filtering limits 5 to 9.
	/// </summary>
	private int[] pixelLightCount = { 0, 0, 1, 2, 3, 4 };
	private int[] anisotropicMin = { 0, 1, 3, 5, 7, 9 };
	private int[] anisotropicMax = { 1, 3, 5, 7, 9, 9 };


	public Quality() {
		this.level = 1;
		
		QualitySettings.pixelLightCount = pixelLightCount[this.level];
		Texture.SetGlobalAnisotropicFilteringLimits(anisotropicMin[this.level], anisotropicMax[this.level]);
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		
		if (level < 2) {
			if (level == 1) {
				QualitySettings.vSyncCount = 0;
			} else if (level == 2) {
				QualitySettings.vSyncCount = 1;
			}
		}
	}

	public void QualitySave() {
	}

	public void QualityIncrease() {
		if ((this.level < this.levelMax) && automatic) {
			this.level++;
			
			QualitySettings.pixelLightCount = pixelLightCount[this.level];
			Texture.SetGlobalAnisotropicFilteringLimits(anisotropicMin[this.level], anisotropicMax[this.level]);
			if (level == 1) {
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
			}
			if (level == 2) {
				QualitySettings.vSyncCount = 1;
			} 
		}
	}

	public void QualityDecrease() {
		if ((this.level > this.levelMin) && automatic) {
			this.level--;
			
			QualitySettings.pixelLightCount = pixelLightCount[this.level];
			// Level 0 switches filtering off instead of setting limits; QualityIncrease turns it
			// back on when reaching level 1.
			if (level == 0) {
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;	
			} else {
				Texture.SetGlobalAnisotropicFilteringLimits(anisotropicMin[this.level], anisotropicMax[this.level]);
			}
			if (level == 1) {
				QualitySettings.vSyncCount = 0;
			} 
		}
	}
	
	
	public void QualityMaximum() { // Trigger: nach Namenseingabe - App Store
		this.automatic = false;

		QualitySettings.pixelLightCount = pixelLightCount[this.levelMax];
		Texture.SetGlobalAnisotropicFilteringLimits(anisotropicMin[this.levelMax], anisotropicMax[this.levelMax]);
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		QualitySettings.vSyncCount = 1;
	}
	
	public void QualityNormal() {
		this.automatic = true;
		
		QualitySettings.pixelLightCount = pixelLightCount[this.level];
		if (level == 0) {
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;	
		} else {
			Texture.SetGlobalAnisotropicFilteringLimits(anisotropicMin[this.level], anisotropicMax[this.level]);
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		}
		
		if (level < 2) {
			QualitySettings.vSyncCount = 0;
		} else {
			QualitySettings.vSyncCount = 1;
		}
	}
}
