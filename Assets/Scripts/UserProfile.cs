/*
 * Keeps one numbered player profile and a few global values in PlayerPrefs, and guards them with
 * salted MD5 checksums. Each per-profile key is a base name plus the profile number, so profiles
 * sit side by side in one store. The constructor loads the player fields and checks the player and
 * system hashes. Boat levels, configuration and track times are loaded on demand, each with its
 * own hash. Every Save method writes the new values and then rewrites the matching hash; a
 * mismatch on load resets that group to start values (groups other than the player fields only
 * when the stored Version is at least 1.02).
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class UserProfile {
	/// <summary>
	/// Profile slot number; its decimal text, cached in user, is appended to every per-profile key.
	/// </summary>
	public int userNr;
	public int id;
	public string name;
	public string country;
	public int flag;
	public int textureIndex;	// Auswahl Texturliste
	public Color color;
	public int level;
	public int sublevel;
	public int money;
	public int games;
	public int victories;
	public string team;	
	/// <summary>
	/// leagueLicense and werkstattFreebies are read from keys without a profile suffix, so all
	/// profiles share them; HashSystem covers them, not HashPlayer.
	/// </summary>
	public int leagueLicense;
	public int werkstattFreebies;
	
	/// <summary>
	/// Indexed by track number from 1; slot 0 stays unused.
	/// </summary>
	public float[] trackTime;
	/// <summary>
	/// After LoadConfiguration this holds the stored values times the multiplier, not the raw
	/// stored values.
	/// </summary>
	public float[] configuration;
	public int[] levelBoat;
	private string user;
	/// <summary>
	/// Indexed by textureIndex in the constructor, so a stored texture index must stay below 7, the
	/// length of this list.
	/// </summary>
	private string[] teamlist = {"Madness", "Devil", "Acid", "Ocean", "Sunshine", "Pink", "Thunder"};
	
	//---------------------------------------------------------------------------------------------
	public UserProfile(int nr) {

		//------------------------------------------------------
		if (nr == 0) {
			// A number of 0 selects the slot stored under PlayerProfile, defaulting to slot 1.
			userNr = PlayerPrefs.GetInt("PlayerProfile", 1);
		} else {
			userNr = nr;
		}
		user = userNr.ToString();
		//------------------------------------------------------
		id = PlayerPrefs.GetInt("PlayerId" + user, 0);
		name = PlayerPrefs.GetString("PlayerName" + user, "Guest");
    	country = PlayerPrefs.GetString("PlayerCountry" + user, string.Empty);
		flag = PlayerPrefs.GetInt("PlayerFlag" + user, 0);
		level = PlayerPrefs.GetInt("PlayerLevel" + user, 1);
		sublevel = PlayerPrefs.GetInt("PlayerSublevel" + user, 0);
		money = PlayerPrefs.GetInt("PlayerMoney" + user, 0);
		games = PlayerPrefs.GetInt("PlayerGames" + user, 0);
		victories = PlayerPrefs.GetInt("PlayerVictories" + user, 0);
		textureIndex = PlayerPrefs.GetInt("PlayerTextureIndex" + user, 0);
		team = teamlist[textureIndex];
		leagueLicense = PlayerPrefs.GetInt("LeagueLicense", 0);
		werkstattFreebies = PlayerPrefs.GetInt("WerkstattFreebies", 0);
		// The default colour is 255/212/118 on the 0..1 scale, about (1, 0.83, 0.46).
		float red = PlayerPrefs.GetFloat("PlayerColorRed" + user, 255f / 255);
    	float green = PlayerPrefs.GetFloat("PlayerColorGreen" + user, 212f / 255);
    	float blue = PlayerPrefs.GetFloat("PlayerColorBlue" + user, 118f / 255);
		color = new Color(red, green, blue);
		
		//------------------------------------------------------
		if (HashPlayer() != PlayerPrefs.GetString("HashPlayer" + user, string.Empty)) {
			ResetPlayer();
		}
		// The same first-run path applies to the shared system hash.
		if (HashSystem() != PlayerPrefs.GetString("HashSystem", string.Empty)) {
			ResetSystem();			
		}
	}
	
	
	
	//---------------------------------------------------------------------------------------------
	#region Laden
	public float LoadTrackTime(int strecke) {
		// The key has the form TrackTime<track>-<profile>; for example, track 3 of profile 2 is
		// TrackTime3-2. A value of 0 means no time is stored, and this read checks no hash.
		return PlayerPrefs.GetFloat("TrackTime" + strecke.ToString() + "-" + user, 0f);
	}
	
	public void LoadBoatLevels(int anzLevels) {
		levelBoat = new int[anzLevels];
		for (int i = 0; i < anzLevels; i++) 
			levelBoat[i] = PlayerPrefs.GetInt("BoatLevel" + i.ToString() + user, 1);
		// The hash covers exactly these anzLevels entries. A mismatch resets both the levels and
		// the configuration.
		if (HashLevels() != PlayerPrefs.GetString("HashLevels" + user, string.Empty)) {
			ResetLevelsConfiguration(anzLevels);
		}
	}
	
	public void LoadConfiguration(int anzConfiguration, float staticConfigurationMultiplier) {
		configuration = new float[anzConfiguration];
		for (int i = 0; i < anzConfiguration; i++) 
			configuration[i] = PlayerPrefs.GetFloat("BoatConfig" + i.ToString() + user, 0f);
		// The check runs on the raw stored values before any scaling, because HashConfiguration
		// hashes the current array contents.
		if (HashConfiguration() != PlayerPrefs.GetString("HashConfiguration" + user, string.Empty)) {
			ResetLevelsConfiguration(anzConfiguration);
		}
		// Re-reading after a possible reset returns deleted keys as 0, and each value is then
		// scaled; for example, 0.5 with multiplier 0.98 becomes 0.49. SaveConfiguration stores
		// whatever array it is given, so saving this scaled array stores the scaled values.
		for (int i = 0; i < anzConfiguration; i++) 
			configuration[i] = PlayerPrefs.GetFloat("BoatConfig" + i.ToString() + user, 0f) * staticConfigurationMultiplier;
	}
	
	//---------------------------------------------------------------------------------------------
	#endregion
	
	
	//---------------------------------------------------------------------------------------------
	#region Speichern
	public void SaveConfiguration(float[] newConfiguration) {
		// The caller's array is kept as is, and its length sets how many entries are written and
		// hashed.
		configuration = newConfiguration;
		for (int i = 0; i < configuration.Length; i++) 
			PlayerPrefs.SetFloat("BoatConfig" + i.ToString() + user, configuration[i]);
		PlayerPrefs.SetString("HashConfiguration" + user, HashConfiguration());
	}
	
	public void SavePlayerId(int playerId) {
		id = playerId;
		// Speichern
		PlayerPrefs.SetInt("PlayerId" + user, playerId);
		// HashPlayer covers id, name, flag, country, texture index, level, sublevel, games,
		// victories and money, so every setter of those fields rewrites it.
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());
	}

	public void SaveName(string newName) {
		name = newName;	
		// Speichern
		PlayerPrefs.SetString("PlayerName" + user, name);
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());
	}
	
	public void SaveCountry(string newCountry, int newFlag) {
		country = newCountry;
		flag = newFlag;
		// Speichern
		PlayerPrefs.SetString("PlayerCountry" + user, country);
		PlayerPrefs.SetInt("PlayerFlag" + user, flag);
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());
	}
	
	public void SaveLevel(int newLevel, int newSublevel) {
		level = newLevel;
		sublevel = newSublevel;
		// Speichern
		PlayerPrefs.SetInt("PlayerLevel" + user, level);
		PlayerPrefs.SetInt("PlayerSublevel" + user, sublevel);
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());
	}
	
	public void SaveBoatLevels(int[] newLevelBoat) {
		levelBoat = newLevelBoat;
		for (int i = 0; i < levelBoat.Length; i++) 
			PlayerPrefs.SetInt("BoatLevel" + i.ToString() + user, levelBoat[i]);
		PlayerPrefs.SetString("HashLevels" + user, HashLevels());
	}
	
	public void SaveColor(int newTextureIndex, Color newColor) {
		textureIndex = newTextureIndex;
		color = newColor;
		//Speichern
		PlayerPrefs.SetInt("PlayerTextureIndex" + user, textureIndex);
		PlayerPrefs.SetFloat("PlayerColorRed" + user, color.r);
		PlayerPrefs.SetFloat("PlayerColorGreen" + user, color.g);
		PlayerPrefs.SetFloat("PlayerColorBlue" + user, color.b);
		// The colour channels are not part of HashPlayer; only the texture index affects the hash
		// here.
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());
	}
	
	public void SaveMoney(int newMoney) {
		money = newMoney;
		// Speichern
		PlayerPrefs.SetInt("PlayerMoney" + user, money);
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());
	}
	
	public void SaveGames(int newGames) {
		games = newGames;
		// Speichern
		PlayerPrefs.SetInt("PlayerGames" + user, games);
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());
	}
	
	public void SaveVictories(int newVictories) {
		victories = newVictories;
		// Speichern
		PlayerPrefs.SetInt("PlayerVictories" + user, victories);
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());
	}
	

	public void SaveTrackTime(int strecke, float time, int anzStrecken, int anzStreckenLiga) {
		// Rebuilds the whole track array from storage. strecke must lie in 1..anzStrecken, and
		// anzStreckenLiga must not exceed anzStrecken, because HashTracks reads
		// trackTime[1..anzStreckenLiga].
		trackTime = new float[anzStrecken + 1];
		for (int i = 1; i <= anzStrecken; i++)
			trackTime[i] = PlayerPrefs.GetFloat("TrackTime" + i.ToString() + "-" + user, 0f);
		// The check runs before the new time is written, so a failed hash wipes the stored times
		// (when Version is at least 1.02) and only the new time remains.
		if (HashTracks(anzStreckenLiga) != PlayerPrefs.GetString("HashTracks" + user, string.Empty)) {
			ResetTracks(anzStrecken, anzStreckenLiga);
		}
		// After a reset, trackTime is the fresh zero array from ResetTracks, so only this slot
		// holds a value.
		trackTime[strecke] = time;
		PlayerPrefs.SetFloat("TrackTime" + strecke.ToString() + "-" + user, time);
		PlayerPrefs.SetString("HashTracks" + user, HashTracks(anzStreckenLiga));
	}

	/// <summary>
	/// Writes a fixed set of 16 track times for this profile, logs their total and signs them with
	/// a 16-track hash.
	/// </summary>
	public void SaveLostTrackTimes() {
		float sum = 0f;
		trackTime = new float[17];
		trackTime[1] = 124.658f;
		trackTime[2] = 226.480f;
		trackTime[3] = 218.162f;
		trackTime[4] = 219.358f;
		trackTime[5] = 243.440f;
		trackTime[6] = 315.572f;
		trackTime[7] = 320.238f;
		trackTime[8] = 135.426f;
		trackTime[9] = 323.374f;
		trackTime[10] = 219.416f;
		trackTime[11] = 326.641f;
		trackTime[12] = 326.174f;
		trackTime[13] = 225.444f;
		trackTime[14] = 196.722f;
		trackTime[15] = 215.491f;
		trackTime[16] = 273.620f;
		for (int i = 1; i <= 16; i++) {
			sum += trackTime[i];
			PlayerPrefs.SetFloat("TrackTime" + i.ToString() + "-" + user, trackTime[i]);
		}		
		Debug.Log(sum.ToString());
		// HashTracks(16) reads trackTime[1..16], which this 17-entry array provides.
		PlayerPrefs.SetString("HashTracks" + user, HashTracks(16));
	}
	
	public void SaveHighscore(int strecke, float time) {
		// Highscore keys carry only the track number, so each track has one record shared by all
		// profiles. The owner is stored as a profile number, and the level is this profile's
		// current level.
		PlayerPrefs.SetFloat("HighscoreTime" + strecke.ToString(), time);
		PlayerPrefs.SetInt("HighscoreLevel" + strecke.ToString(), level);
		PlayerPrefs.SetInt("HighscorePlayer" + strecke.ToString(), userNr);
		PlayerPrefs.SetString("HashSystem", HashSystem());
	}
	
	public void SaveLeagueLicense(int newLicense) {
		leagueLicense = newLicense;
		// Storing 0 deletes the key, and reading it back gives the default 0, so the hash stays
		// valid either way.
		if (leagueLicense == 0) {
			PlayerPrefs.DeleteKey("LeagueLicense");
		} else {
			PlayerPrefs.SetInt("LeagueLicense", leagueLicense);
		}
		PlayerPrefs.SetString("HashSystem", HashSystem());
	}
	
	public void SaveWerkstattFreebies(int newFreebies) {
		werkstattFreebies = newFreebies;
		if (werkstattFreebies == 0) {
			PlayerPrefs.DeleteKey("WerkstattFreebies");
		} else {
			PlayerPrefs.SetInt("WerkstattFreebies", werkstattFreebies);
		}
		PlayerPrefs.SetString("HashSystem", HashSystem());
	}
	
	//---------------------------------------------------------------------------------------------
	#endregion
	
	
	//---------------------------------------------------------------------------------------------
	#region Berechnen
	public int CalculateTrackTimeAnz(int anzStrecken) {
		int anzStreckenTime = 0;
		// Counts tracks 1..anzStrecken with a stored time above 0; for example, times {125, 0,
		// 218} give 2.
		for (int i = 1; i <= anzStrecken; i++) 
			if (PlayerPrefs.GetFloat("TrackTime" + i.ToString() + "-" + user, 0) > 0)
				anzStreckenTime += 1;
		return anzStreckenTime;
	}
	
	public float CalculateTrackTimeSum(int anzStrecken) {
		float sum = 0;
		// Missing tracks add 0, so the sum covers only stored times; no hash is checked.
		for (int i = 1; i <= anzStrecken; i++) 
			sum += PlayerPrefs.GetFloat("TrackTime" + i.ToString() + "-" + user, 0);		
		return sum; 
	}
	
	//---------------------------------------------------------------------------------------------
	#endregion
	
	
	
	//---------------------------------------------------------------------------------------------
	#region Verwalten
	public void DeleteProfile(int anzConfiguration, int anzStrecken) {
		Debug.Log("Delete Profile " + user);
		PlayerPrefs.DeleteKey("PlayerId" + user);
		PlayerPrefs.DeleteKey("PlayerName" + user);
		PlayerPrefs.DeleteKey("PlayerCountry" + user);
		PlayerPrefs.DeleteKey("PlayerFlag" + user);
		PlayerPrefs.DeleteKey("PlayerLevel" + user);
		PlayerPrefs.DeleteKey("PlayerSublevel" + user);
		PlayerPrefs.DeleteKey("PlayerMoney" + user);
		PlayerPrefs.DeleteKey("PlayerGames" + user);
		PlayerPrefs.DeleteKey("PlayerVictories" + user);		
		PlayerPrefs.DeleteKey("PlayerTextureIndex" + user);
		PlayerPrefs.DeleteKey("PlayerColorRed" + user);
		PlayerPrefs.DeleteKey("PlayerColorGreen" + user);
		PlayerPrefs.DeleteKey("PlayerColorBlue" + user);
		// Boat levels and configuration use the same count, anzConfiguration.
		for (int i = 0; i < anzConfiguration; i++)
			PlayerPrefs.DeleteKey("BoatLevel" + i.ToString() + user);
		for (int i = 0; i < anzConfiguration; i++)
			PlayerPrefs.DeleteKey("BoatConfig" + i.ToString() + user);
		for (int i = 1; i <= anzStrecken; i++) 
			PlayerPrefs.DeleteKey("TrackTime" + i.ToString() + "-" + user);
		// Highscore records owned by this profile get owner 0 instead of being deleted.
		// HighscorePlayer is not part of HashSystem, so no rehash is needed.
		for (int i = 1; i <= anzStrecken; i++) {
			if (PlayerPrefs.GetInt("HighscorePlayer" + i.ToString(),0) == userNr) {
				PlayerPrefs.SetInt("HighscorePlayer" + i.ToString(),0);
			}
		}
		// With the hash keys removed, the next load of this slot reads empty hashes and takes the
		// reset path.
		PlayerPrefs.DeleteKey("HashPlayer" + user);
		PlayerPrefs.DeleteKey("HashLevels" + user);
		PlayerPrefs.DeleteKey("HashConfiguration" + user);
		PlayerPrefs.DeleteKey("HashTracks" + user);
	}
	
	public void CopyProfile(int ziel, int anzConfiguration, int anzStrecken) {
		// Writes this profile's in-memory player fields to slot ziel, then its boat,
		// configuration, track and hash keys.
		string userNrZiel = ziel.ToString();
		PlayerPrefs.SetInt("PlayerId" + userNrZiel, id);
		PlayerPrefs.SetString("PlayerName" + userNrZiel, name);
		PlayerPrefs.SetString("PlayerCountry" + userNrZiel, country);
		PlayerPrefs.SetInt("PlayerFlag" + userNrZiel, flag);
		PlayerPrefs.SetInt("PlayerLevel" + userNrZiel, level);
		PlayerPrefs.SetInt("PlayerSublevel" + userNrZiel, sublevel);
		PlayerPrefs.SetInt("PlayerMoney" + userNrZiel, money);
		PlayerPrefs.SetInt("PlayerGames" + userNrZiel, games);
		PlayerPrefs.SetInt("PlayerVictories" + userNrZiel, victories);		
		PlayerPrefs.SetInt("PlayerTextureIndex" + userNrZiel, textureIndex);
		PlayerPrefs.SetFloat("PlayerColorRed" + userNrZiel, color.r);
		PlayerPrefs.SetFloat("PlayerColorGreen" + userNrZiel, color.g);
		PlayerPrefs.SetFloat("PlayerColorBlue" + userNrZiel, color.b);
		// These loads fill levelBoat and configuration first. A multiplier of 1 keeps
		// configuration unscaled, and either load may reset this profile's own data if its hash
		// fails.
		LoadBoatLevels(anzConfiguration);
		LoadConfiguration(anzConfiguration, 1);
		for (int i = 0; i < anzConfiguration; i++)
			PlayerPrefs.SetInt("BoatLevel" + i.ToString() + userNrZiel, levelBoat[i]);
		for (int i = 0; i < anzConfiguration; i++)
			PlayerPrefs.SetFloat("BoatConfig" + i.ToString() + userNrZiel, configuration[i]);
		// Track times are copied straight from storage, not from trackTime.
		for (int i = 1; i <= anzStrecken; i++) 
			PlayerPrefs.SetFloat("TrackTime" + i.ToString() + "-" + userNrZiel, PlayerPrefs.GetFloat("TrackTime" + i.ToString() + "-" + user, 0f));
		for (int i = 1; i <= anzStrecken; i++) {
			if (PlayerPrefs.GetInt("HighscorePlayer" + i.ToString(),0) == userNr) {
				// Highscore ownership moves from this profile to ziel.
				PlayerPrefs.SetInt("HighscorePlayer" + i.ToString(),ziel);
			}
		}
		// Stored hashes are copied unchanged. This works because no hash includes the profile
		// number, so the same values produce the same digest in either slot.
		PlayerPrefs.SetString("HashPlayer" + userNrZiel, PlayerPrefs.GetString("HashPlayer" + user, string.Empty));
		PlayerPrefs.SetString("HashLevels" + userNrZiel, PlayerPrefs.GetString("HashLevels" + user, string.Empty));
		PlayerPrefs.SetString("HashConfiguration" + userNrZiel, PlayerPrefs.GetString("HashConfiguration" + user, string.Empty));
		PlayerPrefs.SetString("HashTracks" + userNrZiel, PlayerPrefs.GetString("HashTracks" + user, string.Empty));
	}
	
	#endregion
	
	
	//---------------------------------------------------------------------------------------------
	#region Manipulationsabwehr: Hash
	private void ResetPlayer() {
		Debug.Log("Reset Player");
		// Only level, sublevel and money return to start values. Name, country, id, games and
		// victories are kept, and the hash is rewritten over them.
		level = 1;
		sublevel = 0;
		money = 0;
		PlayerPrefs.DeleteKey("PlayerLevel" + user);
		PlayerPrefs.DeleteKey("PlayerSublevel" + user);
		PlayerPrefs.DeleteKey("PlayerMoney" + user);
		PlayerPrefs.SetString("HashPlayer" + user, HashPlayer());  
	}
	
	private void ResetLevelsConfiguration(int anz) {
		Debug.Log("Reset Levels Configuration");
// Problem in Version 1.02: Übernahme alter Profildaten bei der Versionsumstellung verstellte die Hash-Codierung -> User gesetzt auf Anfangswerte
		if (PlayerPrefs.GetFloat("Version",0f) >= 1.02f) {
			// Both arrays are replaced with anz entries. The deleted keys later read back as level
			// 1 and configuration 0.
			levelBoat = new int[anz];
			configuration = new float[anz];
			for (int i = 0; i < anz; i++) {
				levelBoat[i] = 1;
				configuration[i] = 0f;
				PlayerPrefs.DeleteKey("BoatLevel" + i.ToString() + user);
				PlayerPrefs.DeleteKey("BoatConfig" + i.ToString() + user);
			}     
			PlayerPrefs.SetString("HashLevels" + user, HashLevels());  
			PlayerPrefs.SetString("HashConfiguration" + user, HashConfiguration());  
		}
	}
	
	private void ResetTracks(int anzStrecken, int anzStreckenLiga) {
		Debug.Log("Reset Tracks");
// Problem in Version 1.02: Übernahme alter Profildaten bei der Versionsumstellung verstellte die Hash-Codierung -> Streckenzeiten gesetzt auf 0
		if (PlayerPrefs.GetFloat("Version",0f) >= 1.02f) {
			// HashTracks signs this new zero array, whose index 0 is unused.
			trackTime = new float[anzStrecken + 1];
			for (int i = 1; i <= anzStrecken; i++) 
				PlayerPrefs.DeleteKey("TrackTime" + i.ToString() + "-" + user);
			PlayerPrefs.SetString("HashTracks" + user, HashTracks(anzStreckenLiga));  
		}
	}
	
	private void ResetSystem() {
		Debug.Log("Reset System");
		if (PlayerPrefs.GetFloat("Version",0f) >= 1.02f) {
			// Zeroing both shared values and deleting their keys makes HashSystem cover only the
			// stored highscore times.
			leagueLicense = 0;
			werkstattFreebies = 0;
			PlayerPrefs.DeleteKey("LeagueLicense");
			PlayerPrefs.DeleteKey("WerkstattFreebies");
			PlayerPrefs.SetString("HashSystem", HashSystem());  
		}
	} 
	
	private string HashPlayer() {
		string geheimnis = "<PLAYER_SALT>";
		// Fields are joined with no separators. A new profile (id 0, Guest, flag 0, empty country,
		// texture 0, level 1, rest 0) gives "0Guest0010000" followed by the salt.
		string originalKey = id.ToString() + name + flag.ToString() + country + textureIndex.ToString() + level.ToString() + sublevel.ToString() + games.ToString() + victories.ToString() + money.ToString() + geheimnis;
		return CalculateMD5Hash(originalKey);
	}
	
	private string HashLevels() {
		string geheimnis = "<LEVELS_SALT>";
		string originalKey = string.Empty;
		for (int i = 0; i < levelBoat.Length; i++) 
			originalKey += levelBoat[i].ToString() + geheimnis;
		return CalculateMD5Hash(originalKey);
	}
	
	private string HashConfiguration() {
		string geheimnis = "<CONFIGURATION_SALT>";
		string originalKey = string.Empty;
		for (int i = 0; i < configuration.Length; i++) 
			originalKey += Mathf.Round(configuration[i]*100).ToString() + geheimnis;
		return CalculateMD5Hash(originalKey);
	}
	
	private string HashTracks(int anzStreckenLiga) {
		string geheimnis = "<TRACKS_SALT>";
		string originalKey = string.Empty;
		for (int i = 1; i <= anzStreckenLiga; i++) 
			originalKey += Mathf.Round(trackTime[i]).ToString() + geheimnis;
		// A fixed "0" term and one more salt close the input.
		originalKey += Mathf.Round(0f).ToString() + geheimnis;
		return CalculateMD5Hash(originalKey);
	}
	
	private string HashSystem() {
		string geheimnis = "<SYSTEM_SALT>";
		string originalKey = string.Empty;
		float time;
		// Always reads the highscore times for tracks 1..16 straight from storage, rounded to
		// whole seconds and joined without separators.
		for (int i = 1; i <= 16; i++) {
			time = PlayerPrefs.GetFloat("HighscoreTime" + i.ToString(), 0f);
			originalKey += Mathf.Round(time).ToString();
		}
		originalKey += leagueLicense.ToString() + werkstattFreebies.ToString() + geheimnis;
		return CalculateMD5Hash(originalKey);
	}
	
	//---------------------------------------------------------------------------------------------
	private string CalculateMD5Hash(string originalKey) {
		//calculate MD5 hash from input
		byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(originalKey);
		// The input is encoded as ASCII, so characters outside ASCII become '?' before hashing.
		MD5CryptoServiceProvider cryptoServiceProvider = new MD5CryptoServiceProvider();
		byte[] hash = cryptoServiceProvider.ComputeHash(inputBytes);
		StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (byte b in hash) {
		    // "x2" writes two lowercase hex digits per byte, so the 16-byte digest becomes a
		    // 32-character string.
		    stringBuilder.Append(b.ToString("x2").ToLower());
		}
		return stringBuilder.ToString();
	}
	#endregion
	//---------------------------------------------------------------------------------------------
}
