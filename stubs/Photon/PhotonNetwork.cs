// Stand-in for Photon PUN classic's PhotonNetwork: an in-process cloud (rooms, players, properties, friends, master switch) that answers through the PUN callbacks, sent by name to every behaviour one frame later.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PhotonNetwork
{
    /// <summary>What a player instantiated for itself while in a room; every remote player in the room makes the same.</summary>
    internal class Spawn
    {
        public string prefab;
        public Vector3 position;
        public Quaternion rotation;
        public object[] data;
        public GameObject local;
    }

    public static PhotonLogLevel logLevel;
    /// <summary>The prefabs Instantiate can make, by name; the scene fills it.</summary>
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

    internal static readonly List<Room> rooms = new List<Room>();
    internal static readonly List<PhotonPlayer> peers = new List<PhotonPlayer>();
    internal static readonly List<Spawn> spawns = new List<Spawn>();
    internal static readonly List<(PhotonPlayer owner, GameObject go)> remoteObjects = new List<(PhotonPlayer, GameObject)>();
    static readonly PhotonPlayer local = new PhotonPlayer(1, true, "");
    static bool offline = true, online;
    static string gameVersion;
    static int roomCount;

    /// <summary>The console's "peer" command drives the remote players.</summary>
    static PhotonNetwork()
    {
        Host.Console.Commands["peer"] = PhotonConsole.Peer;
    }

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            // As in PUN, offline mode cannot start while still connected (a disconnect completes one frame later).
            if (value && online)
            {
                Host.Log.Write("[network] can't start offline mode while connected");
                return;
            }
            offline = value;
            local.ID = value ? 1 : -1;
        }
    }

    public static bool connected { get { return offline || online; } }
    public static bool isMasterClient { get { return local.isMasterClient; } }
    public static PhotonPlayer player { get { return local; } }
    public static Room room { get { return offline ? null : local.room; } }

    public static PhotonPlayer[] playerList
    {
        get { return offline ? new[] { local } : local.room == null ? new PhotonPlayer[0] : local.room.Sorted(); }
    }

    public static PhotonPlayer[] otherPlayers { get { return playerList.Where(p => !p.isLocal).ToArray(); } }

    public static List<FriendInfo> Friends { get; internal set; }

    internal static bool othersHere { get { return otherPlayers.Length > 0; } }

    /// <summary>Sends a PUN callback by name to every behaviour, one frame later.</summary>
    internal static void Send(string callback, params object[] args)
    {
        Host.Engine.NextFrame(() => Host.Engine.Broadcast(callback, args));
    }

    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        PhotonNetwork.gameVersion = gameVersion;
        return Reconnect();
    }

    /// <summary>Connects one frame later, unless the setting NetworkUp is off.</summary>
    public static bool Reconnect()
    {
        Host.Engine.NextFrame(() =>
        {
            if (!Host.Settings.NetworkUp)
            {
                Host.Log.Write("[network] cannot reach the cloud");
                Host.Engine.Broadcast("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                return;
            }
            online = true;
            Host.Log.Write("[network] connected, version " + gameVersion);
            Host.Engine.Broadcast("OnConnectedToPhoton");
            Host.Engine.Broadcast("OnConnectedToMaster");
        });
        return true;
    }

    /// <summary>Leaves the room (OnLeftRoom) and disconnects one frame later (OnDisconnectedFromPhoton).</summary>
    public static void Disconnect()
    {
        if (!online) return;
        if (local.room != null)
        {
            LeaveCurrentRoom();
            Send("OnLeftRoom");
        }
        Host.Engine.NextFrame(() =>
        {
            online = false;
            Host.Log.Write("[network] disconnected");
            Host.Engine.Broadcast("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby()
    {
        Send("OnJoinedLobby");
        return true;
    }

    /// <summary>As in PUN, rooms are made and joined only while connected and in no room; else the call fails at once.</summary>
    static bool Ready(string operation)
    {
        if (online && local.room == null) return true;
        Host.Log.Write("[network] " + operation + " failed: " + (online ? "already in room " + local.room.name : "not connected"));
        return false;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!Ready("CreateRoom")) return false;
        if (roomName == null)
            do roomName = "room" + ++roomCount; while (rooms.Any(r => r.name == roomName));
        var made = new Room(roomName, roomOptions, gameVersion);
        rooms.Add(made);
        made.Add(local);
        Host.Log.Write("[network] created room " + roomName);
        Send("OnCreatedRoom");
        Send("OnJoinedRoom");
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!Ready("JoinRoom")) return false;
        var found = rooms.FirstOrDefault(r => r.name == roomName && r.version == gameVersion);
        if (found == null || found.full)
        {
            object[] codeAndMsg = found == null ? new object[] { (short)32758, "Game does not exist" } : new object[] { (short)32765, "Game full" };
            Host.Log.Write("[network] cannot join " + roomName + ": " + codeAndMsg[1]);
            Send("OnPhotonJoinRoomFailed", (object)codeAndMsg);
            return true;
        }
        Join(found);
        return true;
    }

    /// <summary>Joins an open, visible room of the same version that is not full; else the random join fails.</summary>
    public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        if (!Ready("JoinRandomRoom")) return false;
        var found = rooms.FirstOrDefault(r => r.visible && !r.full && r.version == gameVersion);
        if (found == null)
        {
            Host.Log.Write("[network] no open room to join");
            Send("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
            return true;
        }
        Join(found);
        return true;
    }

    static void Join(Room target)
    {
        target.Add(local);
        Host.Log.Write("[network] joined room " + target.name + " (" + target.players.Count + " players)");
        Send("OnJoinedRoom");
    }

    public static bool LeaveRoom()
    {
        LeaveCurrentRoom();
        Send("OnLeftRoom");
        return true;
    }

    static void LeaveCurrentRoom()
    {
        if (local.room == null) return;
        Host.Log.Write("[network] left room " + local.room.name);
        local.room.Remove(local);
        local.ID = offline ? 1 : -1;
        spawns.Clear();
        remoteObjects.Clear();
    }

    /// <summary>A friend is online when a remote player with that uid exists; Room is the room it is in, or "".</summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        if (offline) return false;
        Friends = friendsToFind.Select(uid =>
        {
            var peer = peers.FirstOrDefault(p => p.name == uid);
            return new FriendInfo { Name = uid, IsOnline = peer != null, Room = peer == null || peer.room == null ? "" : peer.room.name };
        }).ToList();
        Send("OnUpdatedFriendList");
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        local.room.masterId = masterClientPlayer.ID;
        Host.Log.Write("[network] master is now " + masterClientPlayer.name);
        Send("OnMasterClientSwitched", masterClientPlayer);
        return true;
    }

    /// <summary>Not a PUN member: the game's friend request, printed as sent to that player.</summary>
    public static void SendFriendRequest(string uid)
    {
        Host.Log.Write("[network] friend request to " + uid);
    }

    /// <summary>Not a PUN member: the answer to a friend request, printed as sent to that player.</summary>
    public static void AcceptFriendRequest(string uid)
    {
        Host.Log.Write("[network] friend request from " + uid + " accepted");
    }

    public static void Destroy(GameObject targetGo)
    {
        if (othersHere) Host.Log.Write("[rpc to others] destroy " + targetGo.name);
        Object.Destroy(targetGo);
    }

    /// <summary>Makes the named prefab, owned by the local player; in a room, every remote player there makes its own too.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        var go = Make(prefabName, position, rotation, local.ID, data);
        if (!offline && local.room != null)
        {
            var spawn = new Spawn { prefab = prefabName, position = position, rotation = rotation, data = data, local = go };
            spawns.Add(spawn);
            foreach (var other in otherPlayers) MakeFor(other, spawn);
        }
        return go;
    }

    /// <summary>Makes the named prefab as a scene object: it belongs to whoever is master.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        if (othersHere) Host.Log.Write("[rpc to others] instantiate " + prefabName + " " + position + (data == null ? "" : " " + string.Join(" ", data)));
        return Make(prefabName, position, rotation, 0, data);
    }

    /// <summary>A remote player's copy is named after it, e.g. "Player(u1)", so the console can address it.</summary>
    internal static void MakeFor(PhotonPlayer owner, Spawn spawn)
    {
        var go = Make(spawn.prefab, spawn.position, spawn.rotation, owner.ID, spawn.data);
        go.name = spawn.prefab + "(" + owner.name + ")";
        remoteObjects.Add((owner, go));
        Host.Log.Write("[network] " + owner.name + " instantiated " + go.name);
    }

    /// <summary>
    /// Like PUN, the owner, data and place are put on the prefab while it is cloned, so the clone's Awake already sees them.
    /// </summary>
    internal static GameObject Make(string prefabName, Vector3 position, Quaternion rotation, int ownerId, object[] data)
    {
        var prefab = Prefabs[prefabName];
        var views = prefab.GetComponentsInChildren<PhotonView>(true);
        var kept = views.Select(v => (v.ownerId, v.instantiationData)).ToArray();
        var place = (prefab.transform.localPosition, prefab.transform.localRotation);
        foreach (var v in views)
        {
            v.ownerId = ownerId;
            v.instantiationData = data;
        }
        prefab.transform.localPosition = position;
        prefab.transform.localRotation = rotation;
        var go = Object.Instantiate(prefab);
        for (int i = 0; i < views.Length; i++) (views[i].ownerId, views[i].instantiationData) = kept[i];
        (prefab.transform.localPosition, prefab.transform.localRotation) = place;
        return go;
    }

    /// <summary>A player of our room (or, offline, the local one) by id.</summary>
    internal static PhotonPlayer Find(int id) { return playerList.FirstOrDefault(p => p.ID == id); }

    internal static PhotonPlayer masterClient { get { return playerList.FirstOrDefault(p => p.isMasterClient); } }
}
