/*
 * Spawns buoy prefabs as children of this object: first a fixed pattern chosen by modul, then, if
 * the bojen text asset is assigned, one buoy per boje(type,x,z) line. SetBoje maps types 1 to 6
 * onto the six prefab fields and places the copy at this object's x and z plus the given offsets,
 * with a random rotation about Y. The height is waterLevel, which this class leaves at 0.
 */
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

	void Start () {
		switch (modul) {
		// Ten type-1 buoys in a row at x offset 500, z from 500 up to 725 in steps of 25; a2 runs
		// the same row from 500 down to 275. An unknown modul places no preset.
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
			float koord;
			for (int i = 1; i <= 50; ++i)
			{
				// x: 475 bis 525, y: 10 bis 990
				koord = 10.0f + 20.0f * (i - 1);
				this.SetBoje(1, 475, koord);
				this.SetBoje(2, 525, koord);
			}
			break;

		case "b3":
			// Spur 1 - Autodurchschnitt im Uhrzeigersinn bei 43 Bojen
			float sinus;
			float cosinus;
			
			float winkel = 0f;
			float z;
			// 41 steps of 2.25 degrees sweep a quarter circle from 0 to 90 degrees around the
			// point (990, 10), type 1 on radius 515 and type 2 on radius 465; at 0 degrees the
			// pair sits at x 475 and 525, z 10.
			for (int i = 1; i <= 41; ++i)
			{
				sinus = (float)Math.Sin(winkel/180f*3.1415925f);
				cosinus = (float)Math.Cos(winkel/180f*3.1415925f);
				
				koord = 990f - cosinus*515f;
				z = sinus*515f+10f;
				
				this.SetBoje(1, koord, z);
				
				
				// Spur 2 - Autodurchschnitt im Uhrzeigersinn bei 43 Bojen
				koord = 990f - cosinus*465f;
				z = sinus*465f+10f;
				
				this.SetBoje(2, koord, z);
				
				winkel = winkel + 2.25f;

			}
			
			break;
		}
		if (bojen) { // externe Bojen
			this.ParserBojen(bojen.text);
		}
	}
	
	private void SetBoje(int type, float x, float z) {
		GameObject boje;
		Vector3 pos = new Vector3 (this.transform.position.x + x, this.waterLevel, this.transform.position.z + z);
		Quaternion rot = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 180f), 0f);
		
		// A type outside 1 to 6 matches no case and places nothing.
		switch (type) {
		case 1:
			boje = UnityEngine.Object.Instantiate(this.boje1, pos, rot) as GameObject; boje.transform.parent = this.gameObject.transform;
			break;
		case 2:
			boje = UnityEngine.Object.Instantiate(this.boje2, pos, rot) as GameObject; boje.transform.parent = this.gameObject.transform;
			break;
		case 3:
			boje = UnityEngine.Object.Instantiate(this.boje3, pos, rot) as GameObject; boje.transform.parent = this.gameObject.transform;
			break;
		case 4:
			boje = UnityEngine.Object.Instantiate(this.boje4, pos, rot) as GameObject; boje.transform.parent = this.gameObject.transform;
			break;
		case 5:
			boje = UnityEngine.Object.Instantiate(this.boje5, pos, rot) as GameObject; boje.transform.parent = this.gameObject.transform;
			break;
		case 6:
			boje = UnityEngine.Object.Instantiate(this.boje6, pos, rot) as GameObject; boje.transform.parent = this.gameObject.transform;
			break;
		}
	}
	
	void ParserBojen(string text) {
		string number;
		int komma;
		int komma1;
		
		int type;
		float x;
		float z;
		
		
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
					int.TryParse (number, out type);
					
					komma = komma1;
					komma1 = line.IndexOf(",", komma+1);
					if (komma1 < 0) continue;
					number = line.Substring(komma+1, komma1-komma-1);
					float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out x);
					
					komma = komma1;
					komma1 = line.IndexOf(")", komma+1);
					if (komma1 < 0) continue;
					number = line.Substring(komma+1, komma1-komma-1);
					float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out z);
					
					// Offsets are relative to this object like the presets; boje(2,100,250) puts a
					// boje2 copy 100 along x and 250 along z.
					this.SetBoje(type, x, z);
				}
			}
		}
	}
}
