/*
 * Plain data record for one best time on a single track, with track, player and date.
 */
using UnityEngine; 

public class HighscoreTrack {
	// Pro Strecke
	public int track;
	public string nameTrack;
	public string namePlayer;
	public int flag;
	public int playerLevel;
	public string datum;
	public float time;
}
