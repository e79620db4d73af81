using UnityEngine;
using System;
using System.IO;
using System.Globalization;

public class TerrainBojen : MonoBehaviour {
	public GameObject boje1;
	public GameObject boje2;
	public GameObject boje3;
	public GameObject boje4;
	public GameObject boje5;
	public GameObject boje6;
	public string modul;
	public TextAsset bojen;
	private float waterLevel;

	/// <summary>
	/// Places the built-in buoy layout for modul, then adds any buoys from the bojen file on top.
	/// </summary>
	void Start () {
		switch (modul) {
		case "a1":
			this.SetBoje(1, 500, 500);
			this.SetBoje(1, 500, 525);
			this.SetBoje(1, 500, 550);
			this.SetBoje(1, 500, 575);
			this.SetBoje(1, 500, 600);
			this.SetBoje(1, 500, 625);
			this.SetBoje(1, 500, 650);
			this.SetBoje(1, 500, 675);
			this.SetBoje(1, 500, 700);
			this.SetBoje(1, 500, 725);
			break;
		case "a2":
			this.SetBoje(1, 500, 500);
			this.SetBoje(1, 500, 475);
			this.SetBoje(1, 500, 450);
			this.SetBoje(1, 500, 425);
			this.SetBoje(1, 500, 400);
			this.SetBoje(1, 500, 375);
			this.SetBoje(1, 500, 350);
			this.SetBoje(1, 500, 325);
			this.SetBoje(1, 500, 300);
			this.SetBoje(1, 500, 275);
			break;
			
		case "b1":
			float t4;
			for (int n4 = 1; n4 <= 50; ++n4)
			{
				// x: 475 bis 525, y: 10 bis 990
				t4 = 10.0f + 20.0f * (n4 - 1);
				this.SetBoje(1, 475, t4);
				this.SetBoje(2, 525, t4);
			}
			break;

		case "b3":
			// Spur 1 - Autodurchschnitt im Uhrzeigersinn bei 43 Bojen
			float w5;
			float x5;
			
			float h5 = 0f;
			float j5;
			// 41 steps of 2.25 degrees cover 0 to 90 degrees, forming a quarter arc around the
			// point (990, 10) with radii 515 and 465.
			for (int m5 = 1; m5 <= 41; ++m5)
			{
				w5 = (float)Math.Sin(h5/180f*3.1415925f);
				x5 = (float)Math.Cos(h5/180f*3.1415925f);
				
				t4 = 990f - x5*515f;
				j5 = w5*515f+10f;
				
				this.SetBoje(1, t4, j5);
				
				
				// Spur 2 - Autodurchschnitt im Uhrzeigersinn bei 43 Bojen
				t4 = 990f - x5*465f;
				j5 = w5*465f+10f;
				
				this.SetBoje(2, t4, j5);
				
				h5 = h5 + 2.25f;

			}
			
			break;
		}
		if (bojen) { // externe Bojen
			this.ParserBojen(bojen.text);
		}
	}
	
	private void SetBoje(int type, float x, float z) {
		GameObject gameObject;
		// Offsets are relative to this object. waterLevel is never assigned, so y is always 0.
		Vector3 pos = new Vector3 (this.transform.position.x + x, this.waterLevel, this.transform.position.z + z);
		Quaternion rot = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 180f), 0f);
		
		// Any type outside 1..6 places no buoy.
		switch (type) {
		case 1:
			gameObject = UnityEngine.Object.Instantiate(this.boje1, pos, rot) as GameObject; gameObject.transform.parent = this.gameObject.transform;
			break;
		case 2:
			gameObject = UnityEngine.Object.Instantiate(this.boje2, pos, rot) as GameObject; gameObject.transform.parent = this.gameObject.transform;
			break;
		case 3:
			gameObject = UnityEngine.Object.Instantiate(this.boje3, pos, rot) as GameObject; gameObject.transform.parent = this.gameObject.transform;
			break;
		case 4:
			gameObject = UnityEngine.Object.Instantiate(this.boje4, pos, rot) as GameObject; gameObject.transform.parent = this.gameObject.transform;
			break;
		case 5:
			gameObject = UnityEngine.Object.Instantiate(this.boje5, pos, rot) as GameObject; gameObject.transform.parent = this.gameObject.transform;
			break;
		case 6:
			gameObject = UnityEngine.Object.Instantiate(this.boje6, pos, rot) as GameObject; gameObject.transform.parent = this.gameObject.transform;
			break;
		}
	}
	
	void ParserBojen(string text) {
		string number;
		int komma;
		int komma1;
		
		int strtype;
		float strx;
		float strz;
		
		
		using (StringReader reader = new StringReader(text))
		{
			while(true)
			{
				string line = reader.ReadLine();
				
				if (line == null) {
					break;       // loop is only necessary to get to the last line
				}
				
				// Each line reads boje(type,x,z). Any field that fails to parse becomes 0, and a
				// line without both commas and the closing bracket is skipped.
				if ((line.Length>0) && line.StartsWith("boje(")) {
					komma = line.IndexOf("(", 0);
					komma1 = line.IndexOf(",", komma+1);
					if (komma1 < 0) continue;
					number = line.Substring(komma+1, komma1-komma-1);
					int.TryParse (number, out strtype);
					
					komma = komma1;
					komma1 = line.IndexOf(",", komma+1);
					if (komma1 < 0) continue;
					number = line.Substring(komma+1, komma1-komma-1);
					float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out strx);
					
					komma = komma1;
					komma1 = line.IndexOf(")", komma+1);
					if (komma1 < 0) continue;
					number = line.Substring(komma+1, komma1-komma-1);
					float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out strz);
					
					this.SetBoje(strtype, strx, strz);
				}
			}
		}
	}
}
