using UnityEngine;

// Wasseroberfläche: hängt am Wasserobjekt (Tag "WaterSurface"), dessen Collider-Oberkante die Wasserhöhe ist.
// wavePosition ist der Versatz der Welle, an dem die Boote ihren Auftrieb ansetzen; so schaukeln sie.
public class WaterSurface : MonoBehaviour {
	public Vector3 wavePosition;

	void FixedUpdate () {
		wavePosition = new Vector3(Mathf.Sin(Time.time * 0.8f), 0f, Mathf.Cos(Time.time * 0.6f)) * 0.01f;
	}
}
