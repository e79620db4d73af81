/*
 * Plain data record for one highscore entry: player name, flag, player level, score and time.
 */
using UnityEngine;

public class HighscoreList {
	public string namePlayer;
	public int flag;
	public int playerLevel;
	public int highscores;
	public float time;
}
