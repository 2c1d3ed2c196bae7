/*
 * Runs the Photon PUN connection for co-op play. It starts in offline mode, so single-player uses
 * the same Photon calls without a server. Multiplayer goes online, OnConnectedToMaster joins the
 * lobby, and FindGame, CreatePrivateRoom or JoinFriendGame enter a room of up to four. Each player
 * publishes equipment, race, dead, zone and nickname properties, and the room's "started" flag
 * sends late joiners straight into the running game. Disconnects return to offline mode and the
 * main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using CodeStage.AntiCheat.ObscuredTypes;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class NetworkManager : Photon.PunBehaviour {
    /// <summary>
    /// Static actor ID of the host, set by the first player in a room or by the HostPlayerId RPC.
    /// </summary>
    public static int hostId;
    Hashtable properties = new Hashtable();
    public bool isHost = false;
	public List<PlayerController> players = new List<PlayerController>();
	public ObscuredBool useHackServer = false;
	public ObscuredString versionOverride;
	/// <summary>
	/// One cached one-second delay, reused by every PlayerJoined coroutine.
	/// </summary>
	WaitForSeconds wait = new WaitForSeconds(1f);
	private string[] lobbyProperties;
	Hashtable roomProperties = new Hashtable();

	void Awake() {
		PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
		PhotonNetwork.offlineMode = true;
		properties.Add("shield", 0);
		properties.Add("helm", 0);
		properties.Add("body", 0);
		properties.Add("weap", 0);
		properties.Add("race", 0);
		properties.Add("dead", 0);
		// Zone -1 means no zone, the same convention Map uses for myCurrentZone. A "dead" value of
		// 0 means alive, which HandleDisconnectGameover relies on.
		properties.Add("zone", -1);
		properties.Add("nickname", string.Empty);		
		roomProperties.Add("started", false);
		lobbyProperties = new string[] { "started" };
	}
	
	public void AddPlayer(PlayerController player) {
		if (!players.Contains(player))
			players.Add(player);
	}

	public void Singleplayer() {
		// Only a real online connection is closed; in offline mode the game starts directly.
		if (PhotonNetwork.connected && !PhotonNetwork.offlineMode) {
			Disconnect();
		}
		GameController.instance.StartGame();
	}

	public void Multiplayer() {
		GameController.instance.hud.loading.SetActive(true);
		PhotonNetwork.offlineMode = false;
		PhotonNetwork.player.name = GameController.instance.uid;
		properties["nickname"] = GameController.instance.hero.nickname;
		properties["race"] = GameController.instance.hero.race;
		// Photon keeps clients with different game versions apart, so a client for which Hacker()
		// is true connects with ".50" and meets only other such clients.
		var version = GameController.instance.Hacker() ? ".50" : Definitions.VERSION;
		if (!PhotonNetwork.ConnectToBestCloudServer(version)) {
			PhotonNetwork.Reconnect();
		}
	}

	public void Disconnect() {
		GameController.instance.hud.loading.SetActive(false);
		PhotonNetwork.Disconnect();
		PhotonNetwork.offlineMode = true;
	}

	public void CreatePrivateRoom()
	{
		RoomOptions roomOptions = new RoomOptions()
		{
			MaxPlayers = 4,
			CustomRoomProperties = roomProperties,
			CustomRoomPropertiesForLobby = lobbyProperties,
			PublishUserId = true
		};
		// Outside ALPHA builds the room is hidden from random matching, so it can only be joined
		// by name through JoinFriendGame.
		if (!GameController.ALPHA)
		{
			roomOptions.IsVisible = false;
		}
		PhotonNetwork.CreateRoom(null, roomOptions, null);
	}

	public void JoinFriendGame(string room)
	{
		PhotonNetwork.JoinRoom(room);
	}

	public void FindGame() {
		// A failure lands in OnPhotonRandomJoinFailed, which creates a new visible room with the
		// same options.
		PhotonNetwork.JoinRandomRoom(null, 0, MatchmakingMode.RandomMatching, null, null, null);
	}

	void OnJoinedLobby()
	{
		GameController.instance.hud.loading.SetActive(false);
	}

	public void FindFriends()
	{
		if (GameController.instance.friends.HasFriends())
		{
			PhotonNetwork.FindFriends(GameController.instance.friends.Friends());
		}
		else
		{
			GameController.instance.hud.menu.ShowFriendsList(null);
		}
	}

	public override void OnUpdatedFriendList()
	{
		GameController.instance.hud.menu.ShowFriendsList(PhotonNetwork.Friends);
	}

	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		GameController.instance.hud.message.Show(Definitions.kCheckConnectionText, true);
		GameController.instance.hud.loading.SetActive(false);
		Disconnect();
	}

	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		// Only the game-full error shows a message; other join failures are silent.
		if (System.Convert.ToInt32(codeAndMsg[0]) == Definitions.kGameFullError)
		{
			GameController.instance.hud.message.Show(Definitions.kGameFullText, true);
		}
	}
	
	void OnConnectedToMaster() {
		if (!PhotonNetwork.offlineMode)
			PhotonNetwork.JoinLobby();
	}
	
	void OnJoinedRoom() {
		// The first player in the room becomes host, and everyone else clears isHost.
		if (PhotonNetwork.playerList.Length == 1) {
			hostId = PhotonNetwork.player.ID;
			isHost = true;
		} else {
			isHost = false;
		}
		PhotonNetwork.player.SetCustomProperties(properties, null, false);
		// A joining non-master adds every player already in the room to the menu and records their
		// nicknames as friends. The master adds only itself.
		if (!PhotonNetwork.isMasterClient)
		{
			for(int i = 0 ; i < PhotonNetwork.playerList.Length ; i++) {
				GameController.instance.hud.menu.PlayerJoin(PhotonNetwork.playerList[i]);
				if (PhotonNetwork.playerList[i].customProperties["nickname"] != null)
				{
					GameController.instance.friends.UpdateFriend(PhotonNetwork.playerList[i].name, PhotonNetwork.playerList[i].customProperties["nickname"].ToString());
				}
			}
		} else {
			GameController.instance.hud.menu.PlayerJoin(PhotonNetwork.player);
		}
		// This is for anybody joining a game that is started
		if ((bool)PhotonNetwork.room.customProperties["started"]) {
			GameController.instance.StartGame();
			GameController.instance.town.hostPortal.CheckHostForPortal();
			GameController.instance.hud.playerIndicator.Joined();
		}

		GameController.instance.server.GetTime(PhotonNetwork.player);
	}

	private string GetPlayerNickname(PhotonPlayer player)
	{
		string nm = "Player";
		if (player != null && player.customProperties["nickname"] != null)
		{
			nm = player.customProperties["nickname"].ToString();
		}
		return nm;
	}
	
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
		// The in-game indicator is updated only once a local player exists, that is, while a game
		// is running.
		if (GameController.instance.player != null)
			GameController.instance.hud.playerIndicator.Add(newPlayer);
		StartCoroutine(PlayerJoined(newPlayer));
	}

	IEnumerator PlayerJoined(PhotonPlayer player) {
		// The nickname is read one second after the join; if it has not arrived by then, the
		// fallback "Player" is shown.
		yield return wait;
		GameController.instance.hud.menu.PlayerJoin(player);
		var nm = GetPlayerNickname(player);
		GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kJoinedText).Replace("%s", nm), true);
		// The fallback name is never stored as a friend, so a player actually named "Player" is
		// skipped too.
		if (nm != "Player")
		{
			GameController.instance.friends.UpdateFriend(player.name, nm);
		}
	}

	public void StartingGame() {
		// Setting the flag on the room lets later joiners see it in OnJoinedRoom.
		roomProperties["started"] = true;
		PhotonNetwork.room.SetCustomProperties(roomProperties, null, false);
		GameController.instance.server.StartingGame();
	}
	
	void OnLeftRoom() {
		// The next room created does not start as already started.
		roomProperties["started"] = false;
		GameController.instance.hud.menu.Connected(false);
	}
	
	void OnPhotonRandomJoinFailed() {
		RoomOptions roomOptions = new RoomOptions()
		{
			MaxPlayers = 4,
			CustomRoomProperties = roomProperties,
			CustomRoomPropertiesForLobby = lobbyProperties,
			PublishUserId = true
		};
		PhotonNetwork.CreateRoom(null, roomOptions, null);
	}
	
	void OnDisconnectedFromPhoton() {
		players.Clear();
		roomProperties["started"] = false;
		// The return to the menu happens only when the session was online, and offline mode is
		// then restored.
		if (!PhotonNetwork.offlineMode) {
			PhotonNetwork.offlineMode = true;
			GameController.instance.Menu();
			GameController.instance.hud.menu.MainMenu();
		}
    }

	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
		string nm = GetPlayerNickname(otherPlayer);
		GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kLeftText).Replace("%s", nm), true);
		GameController.instance.hud.menu.Disconnected(otherPlayer.name);
		// A TagObject that is not a PlayerController gives null, and removing null leaves the list
		// unchanged.
		players.Remove(otherPlayer.TagObject as PlayerController);
		bool started = GameController.instance.player != null;
		HandleDisconnectGameover(started);
		if (started) {
			GameController.instance.hud.playerIndicator.Remove(otherPlayer);
		}
		// Handle master client leaving
		if (otherPlayer.isMasterClient)
        {
			PhotonNetwork.SetMasterClient(PhotonNetwork.playerList[0]);
		}
	}

	private void HandleDisconnectGameover(bool started) {
		if (started)
		{
			// Alone and dead means game over for this client only. With others still in the room,
			// everyone gets game over once every remaining player's "dead" property is non-zero;
			// for example, dead values 1, 1, 0 keep the game going.
			if (PhotonNetwork.playerList.Length == 1 && GameController.instance.player.dead) {
				GameController.instance.player.RPCGameOver();
			}
			else if (PhotonNetwork.playerList.Length > 1) {
				bool allDead = true;
				for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
				{
					if ((int)PhotonNetwork.playerList[i].customProperties["dead"] == 0)
					{
						allDead = false;
						break;
					}
				}
				if (allDead)
					GameController.instance.player.PhotonView.RPC("RPCGameOver", PhotonTargets.All);
			}
		}
	}

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
		// Only the client that became master restarts the enemies in every zone.
		if (PhotonNetwork.isMasterClient)
        {
			GameController.instance.map.RestartEnemies();
		}   
    }

	public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		// Sprites are refreshed only when more than one player controller is registered.
		if (players.Count > 1)
		{
			PhotonPlayer player = playerAndUpdatedProps[0] as PhotonPlayer;
			PlayerController controller = (PlayerController)player.TagObject;
			if (controller != null)
			{
				controller.UpdateArmorSprite();
				controller.UpdateHelmSprite();
				controller.UpdateWeaponSprite();
				controller.UpdateShieldSprite();
			}
		}
	}

	/// <summary>
	/// Linear search by actor ID that returns the player's TagObject cast to PlayerController, or
	/// null when no player matches.
	/// </summary>
	public PlayerController FindPlayer(int id) {
		for(int i = 0 ; i < PhotonNetwork.playerList.Length ; i ++) {
			if (PhotonNetwork.playerList[i].ID == id) {
				return (PlayerController)PhotonNetwork.playerList[i].TagObject;
			}
		}
		return null;
	}

	[PunRPC]
	void HostPlayerId(int id) {
		hostId = id;
	}
}
