// Netzwerkklasse. Hält das Netzwerkspiel (Lobby, Spielerliste, Chat) über alle Szenenwechsel hinweg.
// Hängt am Game Objekt "NetworkController" (Tag "NetworkController"); der GameController erzeugt es aus dem Prefab, falls es fehlt.
// Das Objekt braucht eine NetworkView, über die die RPC's dieser Klasse laufen.
using UnityEngine;

#pragma warning disable 0618
/// <summary>
/// Network game over the engine's legacy networking. The server holds the player list (slot 0 is
/// the server itself) and sends every change to the clients; clients report their data and status
/// to the server. Status per player: 0 joined, 1 ready, 2 race started, 3 in the race, 4 race left.
/// </summary>
public class NetworkController : MonoBehaviour {

	// Konfiguration
	public int		networkPort = 25000;
	public string	networkGameKennung = "SpeedboatChallange";	// Spieltyp am MasterServer
	public float	networkVersion = 1.0f;					// im MasterServer gemeldete Version
	public float	networkVersionMin = 1.0f;				// Spiele dieser Versionen werden angezeigt
	public float	networkVersionMax = 1.1f;

	// Spielstatus
	public bool		networkServer;			// true=Server; false=Client
	public bool		networkGame;			// Lobby eröffnet bzw. beigetreten
	public bool		networkGameReady;		// eigener Spieler hat Ready gedrückt
	public bool		networkGameStart;		// alle bereit: Rennen wird geladen
	public int		networkConnectionError;	// 0=kein Fehler; 1=Verbindungsfehler; 2=Beitritt abgelehnt (Rennen läuft / Startplätze voll)
	public string	networkGameName = string.Empty;
	
	// Rennen (vom Server)
	public int		strecke,level,boote,runden,wetter;
	public bool		nebel,fairplay,computerBoats;

	// Spielerliste: ein Platz je Startplatz, networkPlayerId > 0 = Platz belegt (Platz + 1; Server = Platz 0)
	public int				networkMaxMembers;
	public int				networkMembers;
	public NetworkPlayer[]	networkPlayer = new NetworkPlayer[0];
	public int[]			networkPlayerId = new int[0];
	public string[]			networkPlayerName = new string[0];
	public string[]			networkPlayerColor = new string[0];	// Hex "rrggbb" für <color=#...>
	public int[]			networkPlayerTextureIndex = new int[0];
	public int[]			networkPlayerStatus = new int[0];

	// Chat
	public string	networkChat = string.Empty;
	public bool		networkChatNewLines;	// neue Zeilen: Chatfenster scrollt ans Ende

	// eigener Spieler
	private int		spielerIndex = -1;		// eigener Platz in der Spielerliste
	private string	spielerName = string.Empty;
	private string	spielerLand = string.Empty;
	private string	spielerFarbe = "ffffff";
	private int		spielerTextureIndex;
	private int		networkStatus;			// im MasterServer gemeldeter Spielstatus: 0=Lobby; 1=Rennen

	
	// Bleibt bei Szenenwechsel erhalten: Lobby im Menü, Rennen in der Rennszene, Chat danach wieder im Menü
	void Awake() {
		DontDestroyOnLoad(transform.gameObject);
	}
	
	
	//***** Aufrufe aus MainMenu / GameController *****

	/// <summary>
	/// Stores the race setup and resets the session. Called before Network.InitializeServer (server)
	/// or Network.Connect (client); a client gets the setup again from the server.
	/// </summary>
	public void NetworkInit(int strecke, int level, int boote, int runden, int wetter, bool nebel, bool fairplay, bool computerBoats) {
		this.strecke = strecke;
		this.level = level;
		this.boote = boote;
		this.runden = runden;
		this.wetter = wetter;
		this.nebel = nebel;
		this.fairplay = fairplay;
		this.computerBoats = computerBoats;
		
		networkGame = false;
		networkGameReady = false;
		networkGameStart = false;
		networkConnectionError = 0;
		networkStatus = 0;
		networkMembers = 0;
		spielerIndex = -1;
		networkChat = string.Empty;
		NetworkPlaetze(boote);
		
		// eigener Spieler aus dem aktiven Profil
		UserProfile userProfile = new UserProfile(0);
		spielerName = userProfile.name;
		spielerLand = userProfile.country;
		spielerFarbe = NetworkFarbe(userProfile.color);
		spielerTextureIndex = userProfile.textureIndex;
	}
	
	/// <summary>
	/// Registers the game at the master server with the given status (0 lobby, 1 race). The first
	/// call after Network.InitializeServer opens the game: the server takes slot 0.
	/// </summary>
	public void NetworkMasterserverRegisterHost(int status) {
		if (!Network.isServer || networkMaxMembers == 0) {
			return;
		}
		if (!networkGame) {
			spielerIndex = 0;
			networkPlayer[0] = Network.player;
			networkPlayerId[0] = 1;
			networkPlayerName[0] = spielerName;
			networkPlayerColor[0] = spielerFarbe;
			networkPlayerTextureIndex[0] = spielerTextureIndex;
			networkPlayerStatus[0] = 0;
			networkMembers = NetworkMembersZaehlen();
			networkGame = true;
		}
		networkStatus = status;
		// Kommentar: genau die Tags, die die Spieleliste im MainMenu ausliest
		string kommentar = "<game>"
			+ "<version>" + networkVersion.ToString() + "</version>"
			+ "<status>" + status.ToString() + "</status>"
			+ "<country>" + spielerLand + "</country>"
			+ "<strecke>" + strecke.ToString() + "</strecke>"
			+ "<level>" + level.ToString() + "</level>"
			+ "<boote>" + boote.ToString() + "</boote>"
			+ "<runden>" + runden.ToString() + "</runden>"
			+ "<fairplay>" + fairplay.ToString() + "</fairplay>"
			+ "<computerBoats>" + computerBoats.ToString() + "</computerBoats>"
			+ "</game>";
		MasterServer.RegisterHost(networkGameKennung, networkGameName, kommentar);
	}
	
	/// <summary>
	/// Leaves the game: the server unregisters from the master server, the connection is closed and
	/// the player list emptied. Setup, names and chat stay readable for the last screen.
	/// </summary>
	public void NetworkClose() {
		networkGame = false;
		networkGameReady = false;
		networkGameStart = false;
		if (Network.isServer) {
			MasterServer.UnregisterHost();
		}
		if (Network.isServer || Network.isClient) {
			Network.Disconnect();
		}
		for (int i = 0; i < networkMaxMembers; i++) {
			networkPlayerId[i] = 0;
			networkPlayerStatus[i] = 0;
		}
		networkMembers = 0;
		spielerIndex = -1;
	}
	
	/// <summary>
	/// Sends a chat line to everyone. With absender the line is the player's typed text behind the
	/// player's coloured name (empty text is not sent); without, it is sent as it is (info lines,
	/// race results, an empty separator line).
	/// </summary>
	public void NetworkChatSend(string text, bool absender) {
		string zeile = text;
		if (absender) {
			if (text == string.Empty) {
				return;
			}
			zeile = "<b><color=#" + spielerFarbe + ">" + spielerName + ":</color></b> " + text;
		}
		if (Network.isServer || Network.isClient) {
			networkView.RPC("NetworkChatMessage", RPCMode.All, zeile);
		} else {
			NetworkChatMessage(zeile);
		}
	}
	
	// Ready gedrückt: eigener Status 1; sind alle bereit, startet der Server das Rennen
	public void NetworkGameReady() {
		networkGameReady = true;
		NetworkPlayerStatus(1);
	}
	
	// eigenen Status melden: der Server trägt ihn direkt ein, ein Client schickt ihn an den Server
	public void NetworkPlayerStatus(int status) {
		if (networkServer) {
			NetworkServerStatusInfo(Network.player, status);
		} else if (Network.isClient && spielerIndex >= 0) {
			networkView.RPC("NetworkServerPlayerStatus", RPCMode.Server, spielerIndex, status);
		}
	}
	
	/// <summary>
	/// Server only: sets the status of the given player and sends it to the clients. When every
	/// player in the lobby is ready (status 1), the race starts.
	/// </summary>
	public void NetworkServerStatusInfo(NetworkPlayer player, int status) {
		if (!networkServer) {
			return;
		}
		int index = NetworkPlatz(player);
		if (index < 0) {
			return;
		}
		networkPlayerStatus[index] = status;
		if (Network.isServer) {
			networkView.RPC("NetworkClientPlayerStatus", RPCMode.Others, index, status);
		}
		if (status == 1 && !networkGameStart) {
			NetworkServerStartCheck();
		}
	}
	
	
	//***** Server *****
	
	// Spieler verbunden: Platz vergeben, Rennen und Spielerliste senden; läuft das Rennen schon oder ist kein Platz frei, wird abgelehnt
	void OnPlayerConnected(NetworkPlayer player) {
		if (!networkGame || !networkServer) {
			return;
		}
		int index = -1;
		for (int i = 0; i < networkMaxMembers && index < 0; i++) {
			if (networkPlayerId[i] == 0) {
				index = i;
			}
		}
		if (networkGameStart || index < 0) {
			Debug.Log("Network: Spieler abgelehnt " + player.ToString());
			networkView.RPC("NetworkClientRefused", player);
			return;
		}
		Debug.Log("Network: Spieler verbunden " + player.ToString() + " Platz " + index);
		networkPlayer[index] = player;
		networkPlayerId[index] = index + 1;
		networkPlayerName[index] = string.Empty;
		networkPlayerColor[index] = "ffffff";
		networkPlayerTextureIndex[index] = 0;
		networkPlayerStatus[index] = 0;
		networkMembers = NetworkMembersZaehlen();
		
		networkView.RPC("NetworkClientWelcome", player, index, networkGameName,
		                strecke, level, boote, runden, wetter,
		                nebel ? 1 : 0, fairplay ? 1 : 0, computerBoats ? 1 : 0);
		for (int i = 0; i < networkMaxMembers; i++) {
			if (networkPlayerId[i] > 0) {
				networkView.RPC("NetworkClientPlayer", player, i, networkPlayerId[i], networkPlayerName[i], networkPlayerColor[i], networkPlayerTextureIndex[i], networkPlayerStatus[i]);
			}
		}
		NetworkMasterserverRegisterHost(networkStatus);
	}
	
	// Spieler weg: Platz freigeben (Name und Farbe bleiben für die Rennauswertung)
	void OnPlayerDisconnected(NetworkPlayer player) {
		if (!networkGame || !networkServer) {
			return;
		}
		int index = NetworkPlatz(player);
		if (index < 0) {
			return;
		}
		Debug.Log("Network: Spieler getrennt " + player.ToString() + " Platz " + index);
		networkPlayerId[index] = 0;
		networkPlayerStatus[index] = 0;
		networkMembers = NetworkMembersZaehlen();
		networkView.RPC("NetworkClientPlayer", RPCMode.Others, index, 0, networkPlayerName[index], networkPlayerColor[index], networkPlayerTextureIndex[index], 0);
		NetworkMasterserverRegisterHost(networkStatus);
		// die übrigen könnten jetzt alle bereit sein
		if (!networkGameStart) {
			NetworkServerStartCheck();
		}
	}
	
	// alle belegten Plätze bereit: Rennen starten
	void NetworkServerStartCheck() {
		if (networkMembers == 0) {
			return;
		}
		for (int i = 0; i < networkMaxMembers; i++) {
			if (networkPlayerId[i] > 0 && networkPlayerStatus[i] != 1) {
				return;
			}
		}
		Debug.Log("Network: Rennen startet mit " + networkMembers + " Spielern");
		for (int i = 0; i < networkMaxMembers; i++) {
			if (networkPlayerId[i] > 0) {
				networkPlayerStatus[i] = 2;
			}
		}
		networkGameStart = true;
		NetworkMasterserverRegisterHost(1);
		networkView.RPC("NetworkClientGameStart", RPCMode.Others, networkMembers);
	}
	
	[RPC]
	void NetworkServerPlayerData(int index, string name, string farbe, int textureIndex) {
		if (!networkServer || index < 0 || index >= networkMaxMembers || networkPlayerId[index] == 0) {
			return;
		}
		networkPlayerName[index] = name;
		networkPlayerColor[index] = farbe;
		networkPlayerTextureIndex[index] = textureIndex;
		networkView.RPC("NetworkClientPlayer", RPCMode.Others, index, networkPlayerId[index], name, farbe, textureIndex, networkPlayerStatus[index]);
	}
	
	[RPC]
	void NetworkServerPlayerStatus(int index, int status) {
		if (!networkServer || index < 0 || index >= networkMaxMembers || networkPlayerId[index] == 0) {
			return;
		}
		NetworkServerStatusInfo(networkPlayer[index], status);
	}
	
	
	//***** Client *****
	
	// vom Server aufgenommen: Rennen übernehmen, eigene Daten melden
	[RPC]
	void NetworkClientWelcome(int index, string gameName, int strecke, int level, int boote, int runden, int wetter, int nebel, int fairplay, int computerBoats) {
		if (boote < 1 || index < 0 || index >= boote) {
			return;
		}
		Debug.Log("Network: aufgenommen auf Platz " + index);
		networkGameName = gameName;
		this.strecke = strecke;
		this.level = level;
		this.boote = boote;
		this.runden = runden;
		this.wetter = wetter;
		this.nebel = nebel != 0;
		this.fairplay = fairplay != 0;
		this.computerBoats = computerBoats != 0;
		if (networkMaxMembers != boote) {
			NetworkPlaetze(boote);
		}
		spielerIndex = index;
		networkGame = true;
		networkView.RPC("NetworkServerPlayerData", RPCMode.Server, index, spielerName, spielerFarbe, spielerTextureIndex);
	}
	
	[RPC]
	void NetworkClientRefused() {
		Debug.Log("Network: Beitritt abgelehnt");
		networkConnectionError = 2;
		if (Network.isClient) {
			Network.Disconnect();
		}
	}
	
	[RPC]
	void NetworkClientPlayer(int index, int id, string name, string farbe, int textureIndex, int status) {
		if (index < 0 || index >= networkMaxMembers) {
			return;
		}
		networkPlayerId[index] = id;
		networkPlayerName[index] = name;
		networkPlayerColor[index] = farbe;
		networkPlayerTextureIndex[index] = textureIndex;
		networkPlayerStatus[index] = status;
		networkMembers = NetworkMembersZaehlen();
	}
	
	[RPC]
	void NetworkClientPlayerStatus(int index, int status) {
		if (index < 0 || index >= networkMaxMembers) {
			return;
		}
		networkPlayerStatus[index] = status;
	}
	
	[RPC]
	void NetworkClientGameStart(int members) {
		Debug.Log("Network: Rennen startet mit " + members + " Spielern");
		for (int i = 0; i < networkMaxMembers; i++) {
			if (networkPlayerId[i] > 0) {
				networkPlayerStatus[i] = 2;
			}
		}
		networkMembers = members;
		networkGameStart = true;
	}
	
	// Verbindung verloren oder abgelehnt: Fehler melden, falls noch keiner gesetzt ist (eine Ablehnung bleibt 2)
	void OnDisconnectedFromServer(NetworkDisconnection info) {
		Debug.Log("Network: Verbindung getrennt");
		if (networkConnectionError == 0) {
			networkConnectionError = 1;
		}
	}
	
	void OnFailedToConnect(NetworkConnectionError error) {
		Debug.Log("Network: Verbindung fehlgeschlagen " + error.ToString());
		if (networkConnectionError == 0) {
			networkConnectionError = 1;
		}
	}
	
	
	//***** alle *****
	
	[RPC]
	void NetworkChatMessage(string zeile) {
		if (networkChat == string.Empty) {
			networkChat = zeile;
		} else {
			networkChat = networkChat + "\n" + zeile;
		}
		networkChatNewLines = true;
	}
	
	
	//***** Hilfsfunktionen *****
	
	// Spielerliste mit einem Platz je Startplatz anlegen
	void NetworkPlaetze(int anzahl) {
		if (anzahl < 0) {
			anzahl = 0;
		}
		networkMaxMembers = anzahl;
		networkPlayer = new NetworkPlayer[anzahl];
		networkPlayerId = new int[anzahl];
		networkPlayerName = new string[anzahl];
		networkPlayerColor = new string[anzahl];
		networkPlayerTextureIndex = new int[anzahl];
		networkPlayerStatus = new int[anzahl];
		for (int i = 0; i < anzahl; i++) {
			networkPlayerName[i] = string.Empty;
			networkPlayerColor[i] = "ffffff";
		}
	}
	
	// Platz eines verbundenen Spielers, -1 wenn keiner
	int NetworkPlatz(NetworkPlayer player) {
		for (int i = 0; i < networkMaxMembers; i++) {
			if (networkPlayerId[i] > 0 && networkPlayer[i] == player) {
				return i;
			}
		}
		return -1;
	}
	
	int NetworkMembersZaehlen() {
		int anzahl = 0;
		for (int i = 0; i < networkMaxMembers; i++) {
			if (networkPlayerId[i] > 0) {
				anzahl++;
			}
		}
		return anzahl;
	}
	
	// Farbe als Hex "rrggbb" für Rich Text <color=#rrggbb>
	string NetworkFarbe(Color farbe) {
		return NetworkHex(farbe.r) + NetworkHex(farbe.g) + NetworkHex(farbe.b);
	}
	
	string NetworkHex(float wert) {
		return ((int) Mathf.Round(Mathf.Clamp01(wert) * 255f)).ToString("x2");
	}
}
