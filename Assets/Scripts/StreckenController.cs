/*
 * Turns two text assets into parallel arrays at Awake: the autopilot script into dotMakro, dotLeft
 * and dotRight, and the reglement into checkMakro, checkLeft and checkRight. Each parser reads its
 * text twice, first counting how many array slots the lines need, then allocating the arrays and
 * filling them slot by slot, so both passes must agree on how many slots each line takes. The
 * Makro entry of a slot says how its Left and Right vectors are to be read. Of the remaining
 * fields, parsing writes only checkDots and checkBorderMax.
 */
using UnityEngine;
using System.IO;
using System.Globalization;

public class StreckenController : MonoBehaviour {
	// manuell
	public TextAsset autopilot;
	public TextAsset reglement;
	
	// Meldef. Container
	public GameObject environment;
	
	// Meldef. Container
	public string streckenname;
	public string beschreibung;

	public Texture titelbild;
	public Texture streckenverlauf;
	
	public float cameraDistance = 0f; // 3.5f manchmal etwas zu wenig		// Info für SmoothFollow.cs
	public int runden = 0;
	public float rundenlaenge = 0f;

	public int freigabelevel = 0;
	public int schwierigkeit = 0;

	public float damage = 0;
	
	// Scenen-Wechsel
	public string[] scene;
	public string animation;
	
	// Startposition (x, y) XZ-Wert !
	public Vector2[] startposition;
	
	// Richtung --> Y-Kernel !!!
	public float startrotation = 0f;
	
	
	// Autopilot - clear point 'Border'
	public int[] dotMakro;        // 0 = Borders, 1 = goto, 2 = if, 3 = speed offset, 4 = speed limit, 5 = steering limit, 6 = speed quad
	/// <summary>
	/// Per slot: the first two numbers of dot, if, speed offset and speed quad lines; the target
	/// slot index in x for a goto slot; the single value in x for speed limit and steering limit.
	/// </summary>
	public Vector2[] dotLeft;
	/// <summary>
	/// Per slot: the third and fourth numbers of four-number lines; left at zero for the other
	/// kinds.
	/// </summary>
	public Vector2[] dotRight;
	
	// Checkpoints - clear point 'check' - Zeile hinter 'Border'
	public int checkDots = 0;
	/// <summary>
	/// Most borders open at once while reading the reglement in order: add, add, del, add gives 2.
	/// </summary>
	public int checkBorderMax = 0; // 1 = ok, 7 = Tasmania
	public int[] checkMakro;            // 0 = Check, 1 = Borders, 2 = delete Borders
	/// <summary>
	/// Per slot: the first two numbers of a check, add border or del border line; checkRight holds
	/// the last two.
	/// </summary>
	public Vector2[] checkLeft;
	public Vector2[] checkRight;
	
	public float[] configuration = new float[7]; // Motor, Steering, Umluft, Kühler, Dach, Ölsack, Tasmania
	
	
	/// <summary>
	/// Parsing in Awake fills the arrays before any Start in the scene runs; both text assets must
	/// be assigned.
	/// </summary>
	void Awake() {
		this.ParserAutopilot(autopilot.text);
		this.ParserReglement(reglement.text);
	} // -------------------------------------------------------------
	
	/// <summary>
	/// Script format: one command per line, starting in the first column; a line ending in ':' is a
	/// label, and the commands are dot(a,b,c,d), goto NAME, if (a,b,c,d) (e,f,g,h) goto NAME, speed
	/// offset(a,b,c,d), speed limit(a), steering limit(a) and speed quad(a,b,c,d). Lines matching
	/// none of these, indented ones included, take no slot and are ignored.
	/// </summary>
	void ParserAutopilot(string text) {
		// Counts slots, not lines: the lines start:, dot(...), dot(...) and an if line give 0 + 1
		// + 1 + 3 = 5.
		int points = 0; // [4095]
		int labelCount = 0;
		
		// At most 16 labels; a 17th makes the write into label throw IndexOutOfRangeException.
		int	labelMax = 16;
		string[] label = new string[labelMax];
		int[] labelLine = new int[labelMax];
		
		// [1. Durchgang] - Anzahl der Punkte und 'Labelzeilen' ermitteln
		using (StringReader reader1 = new StringReader(text))
		{
			while(true)
			{
				string line1 = reader1.ReadLine();
				
				if (line1 == null) {
					break;       // loop is only necessary to get to the last line
				}
				
				if (line1.Length > 0) {
					// ':'? -> Label
					if (line1.Substring(line1.Length-1, 1) == ":") {
						// The label test runs before the command words, so any line ending in ':'
						// is a label; the whole line, colon and spaces included, is stored with
						// the index of the next slot, which is where a goto to it jumps.
						label[labelCount] = line1;
						labelLine[labelCount] = points;
						labelCount++;
						
						// 'dot' -> points einlesen
					} else if (line1.IndexOf("dot(") == 0) {
						points += 1;
						
						// goto, if, ... (siehe unten)
					} else if (line1.IndexOf("goto ") == 0) {
						points += 1;
					} else if (line1.IndexOf("if (") == 0) {
						// An if line fills three slots: two four-number sets and the jump to its
						// label.
						points += 3;
					} else if (line1.IndexOf("speed offset(") == 0) {
						points += 1;
					} else if (line1.IndexOf("speed limit(") == 0) {
						points += 1;
					} else if (line1.IndexOf("steering limit(") == 0) {
						points += 1;
					} else if (line1.IndexOf("speed quad(") == 0) {
						points += 1;
					}
				}
			}
		}
		Debug.Log ("Autopilot: " + points + " Punkte");
		
		// [2. Durchgang] - Erzeugung der Arrays und 'goto' umwandeln.
		dotMakro = new int[points];
		// Sized from the first pass; the second pass must advance p by the same amount per line or
		// the writes run past the end.
		dotLeft = new Vector2[points];
		dotRight = new Vector2[points];
		
		int p = 0;
		
		using (StringReader reader2 = new StringReader(text))
		{
			while(true)
			{
				string line2 = reader2.ReadLine();
				
				if (line2 == null) {
					break;       // loop is only necessary to get to the last line
				}
				
				if (line2.Length > 0) {
					if (line2.IndexOf ("dot(")== 0) {
						// 'Dot' mit 'Border'
						dotMakro[p] = 0;
						
						// Each number is the text between one delimiter and the next, '(' to ',',
						// ',' to ',' and the last ',' to ')'; dot(1.5,2,3,4) gives dotLeft (1.5,
						// 2) and dotRight (3, 4). InvariantCulture makes '.' the decimal separator
						// on any device locale, a field that fails to parse becomes 0, and a
						// missing delimiter makes IndexOf return -1 and Substring throw
						// ArgumentOutOfRangeException.
						int komma, komma1;
						komma = line2.IndexOf("(", 0);
						komma1 = line2.IndexOf(",", komma+1);
						string number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].y);
						
						komma = komma1;
						komma1 = line2.IndexOf (",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf (")", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p].y);
						
						p++;
						
					} else if (line2.IndexOf ("goto ")== 0) {
						// 'Goto' - Label-Ursprungszeile dem 'Dot' zuweisen
						dotMakro[p] = 1;
						
						// The text after 'goto ' plus ':' must equal a stored label line exactly,
						// and that label's slot index is stored as a float in dotLeft[p].x, so
						// goto start with start: before slot 0 stores 0. Labels come from the
						// first pass, so forward jumps work; with duplicate labels the last one
						// wins, and an unknown label leaves 0.
						string id = line2.Substring (line2.IndexOf("goto ")+5)+":";
						
						for (int j=0; j<labelCount; j++) {
							if (label[j]==id) {
								dotLeft[p].x = labelLine[j];
							}
						}
						
						p++;
						
					} else if (line2.IndexOf ("if (")== 0) {
						// 'If'
						dotMakro[p] = 2;
						// Slots p and p+1 take the two number sets with code 2, and slot p+2 the
						// jump with code 1.
						dotMakro[p+1] = 2;
						dotMakro[p+2] = 1;  // der 'goto'-Anteil
						int komma, komma1;
						
						// 'Dot' mit 'Border'
						komma = line2.IndexOf("(", 0);
						komma1 = line2.IndexOf(",", komma+1);
						string number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].y);
						
						komma = komma1;
						komma1 = line2.IndexOf (",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf (")", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p].y);
						
						// 2. Parameter.
						komma = line2.IndexOf("(", komma1+2);
						// The second '(' was searched from two characters past the first ')', so
						// the two groups need at least one character between them, as in if
						// (1,2,3,4) (5,6,7,8) goto L.
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p+1].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p+1].y);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p+1].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(")", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p+1].y);
						
						// Label-Ziel
						string id = line2.Substring (line2.IndexOf("goto ")+5)+":";
						
						// Same label lookup as a plain goto; the target index goes into slot p+2.
						for (int j=0; j<labelCount; j++) {
							if (label[j] == id) {
								dotLeft[p+2].x = labelLine[j];
							}
						}
						
						p += 3;
						
					} else if (line2.IndexOf ("speed offset(")== 0) {
						// 'speed offset'
						dotMakro[p] = 3;
						
						int komma, komma1;
						komma = line2.IndexOf("(", 0);
						komma1 = line2.IndexOf(",", komma+1);
						string number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].y);
						
						komma = komma1;
						komma1 = line2.IndexOf (",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf (")", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p].y);
						
						p++;
						
					} else if (line2.IndexOf ("speed limit(")== 0) {
						// 'speed limit'
						dotMakro[p] = 4;
						
						int komma, komma1;
						komma = line2.IndexOf("(", 0);
						// Only one number, read between the brackets into dotLeft[p].x; the other
						// fields of the slot stay 0.
						komma1 = line2.IndexOf(")", komma+1);
						string number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].x);
						
						p++;
						
					} else if (line2.IndexOf ("steering limit(")== 0) {
						// 'steering limit'
						dotMakro[p] = 5;
						
						int komma, komma1;
						komma = line2.IndexOf("(", 0);
						komma1 = line2.IndexOf(")", komma+1);
						string number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].x);
						
						p++;
						
					} else if (line2.IndexOf ("speed quad(")== 0) {
						// 'speed quad'
						dotMakro[p] = 6;
						
						// Reads four numbers with the same layout as dot.
						int komma, komma1;
						komma = line2.IndexOf("(", 0);
						komma1 = line2.IndexOf(",", komma+1);
						string number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotLeft[p].y);
						
						komma = komma1;
						komma1 = line2.IndexOf (",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf (")", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out dotRight[p].y);
						
						p++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Reglement format: check(a,b,c,d), add border(a,b,c,d) and del border(a,b,c,d), one slot each
	/// with codes 0, 1 and 2; other lines are ignored.
	/// </summary>
	void ParserReglement(string text) {
		// [1. Durchgang] - Anzahl der Punkte ermitteln
		int points = 0; // [255]
		int borders = 0;
		
		using (StringReader reader1 = new StringReader(text))
		{
			while(true)
			{
				string line1 = reader1.ReadLine();
				
				if (line1 == null) {
					break;       // loop is only necessary to get to the last line
				}
				
				if (line1.Length > 0) {
					// Prefixes are compared with Substring, so a non-empty line that is not a
					// check line needs at least 11 characters, and any shorter one throws
					// ArgumentOutOfRangeException.
					if (line1.Substring(0, 6) == "check(") {
						points += 1;
					} else if (line1.Substring(0, 11) == "add border(") {
						points += 1;
						// borders counts open borders in file order and checkBorderMax keeps its
						// peak, starting from the field's current value rather than from zero.
						borders += 1;
						if (borders > checkBorderMax) {
							checkBorderMax = borders;
						}
					} else if (line1.Substring(0, 11) == "del border(") {
						points += 1;
						borders -= 1;
					}
				}
			}
		}
		
		// [2. Durchgang] - Erzeugung der Arrays und 'goto' umwandeln.
		checkMakro = new int[points];
		// Sized from the first pass; every check, add border and del border line takes exactly one
		// slot in both passes.
		checkLeft = new Vector2[points];
		checkRight = new Vector2[points];
		
		int p = 0;
		
		using (StringReader reader2 = new StringReader(text))
		{
			while(true)
			{
				string line2 = reader2.ReadLine();
				
				if (line2 == null) {
					break;       // loop is only necessary to get to the last line
				}
				
				if (line2.Length > 0) {
					int komma, komma1;
					string number;
					
					if (line2.Substring (0, 6) == "check(") {
						// 'Check'
						checkMakro[p] = 0;
						
						// Same four-number layout as the autopilot dot; check(10,20,30,40) gives
						// checkLeft (10, 20) and checkRight (30, 40).
						komma = line2.IndexOf("(", 0);
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkLeft[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkLeft[p].y);
						
						komma = komma1;
						komma1 = line2.IndexOf (",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkRight[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf (")", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkRight[p].y);
						
						p++;
						// Counts only check lines and adds to the field's existing value: check,
						// add, check, del gives four slots but checkDots 2.
						checkDots++;
						
					} else if (line2.Substring (0, 11) == "add border(") {
						// 'Borders'
						checkMakro[p] = 1;
						
						// Border lines store their four numbers like a check; only checkMakro
						// tells adds (1) from deletes (2).
						komma = line2.IndexOf("(", 0);
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkLeft[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkLeft[p].y);
						
						komma = komma1;
						komma1 = line2.IndexOf (",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkRight[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf (")", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkRight[p].y);
						
						p++;
						
					} else if (line2.Substring (0, 11) == "del border(") {
						// 'Borders'
						checkMakro[p] = 2;
						
						komma = line2.IndexOf("(", 0);
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkLeft[p].x);
						
						komma = komma1;
						komma1 = line2.IndexOf(",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkLeft[p].y);
						
						komma = komma1;
						komma1 = line2.IndexOf (",", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkRight[p].x);
						 
						komma = komma1;
						komma1 = line2.IndexOf (")", komma+1);
						number = line2.Substring(komma+1, komma1-komma-1);
						float.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out checkRight[p].y);
						
						p++;
					}
				}
			}
		}
	}
}
