// Stand-in for Photon PUN classic's small types: the ExitGames Hashtable, room and player records, options, stream, attribute and enums.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        /// <summary>A missing key reads as null, as in Photon.</summary>
        public new object this[object key]
        {
            get { return TryGetValue(key, out var v) ? v : null; }
            set { base[key] = value; }
        }

        /// <summary>Writes the given entries over these and returns a copy of the given ones.</summary>
        internal Hashtable Merge(Hashtable changes)
        {
            var copy = new Hashtable();
            foreach (var pair in changes)
            {
                this[pair.Key] = pair.Value;
                copy[pair.Key] = pair.Value;
            }
            return copy;
        }
    }
}

public class PhotonPlayer
{
    public readonly bool isLocal;
    public object TagObject;
    internal Room room;

    internal PhotonPlayer(int id, bool isLocal, string name)
    {
        ID = id;
        this.isLocal = isLocal;
        this.name = name;
    }

    public int ID { get; internal set; }
    public string name { get; set; }
    public ExitGames.Client.Photon.Hashtable customProperties { get; internal set; } = new ExitGames.Client.Photon.Hashtable();

    public bool isMasterClient
    {
        get { return isLocal && PhotonNetwork.offlineMode || room != null && room.masterId == ID; }
    }

    /// <summary>Merges at once; everyone in the room hears of it one frame later.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues = null, bool webForward = false)
    {
        var changed = customProperties.Merge(propertiesToSet);
        if (isLocal || room != null && room == PhotonNetwork.room)
            PhotonNetwork.Send("OnPhotonPlayerPropertiesChanged", (object)new object[] { this, changed });
    }
}

public class RoomInfo
{
    public string name { get; internal set; }
    public ExitGames.Client.Photon.Hashtable customProperties { get; } = new ExitGames.Client.Photon.Hashtable();
}

public class Room : RoomInfo
{
    internal byte maxPlayers;
    internal string version;
    internal int masterId;
    internal int nextActor = 1;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

    internal Room(string name, RoomOptions options, string version)
    {
        this.name = name;
        this.version = version;
        visible = options.IsVisible;
        maxPlayers = options.MaxPlayers;
        if (options.CustomRoomProperties != null) customProperties.Merge(options.CustomRoomProperties);
    }

    public bool visible { get; set; }

    internal bool full { get { return maxPlayers != 0 && players.Count >= maxPlayers; } }

    internal PhotonPlayer[] Sorted() { return players.OrderBy(p => p.ID).ToArray(); }

    /// <summary>The player gets the next actor number; the first one in is master.</summary>
    internal void Add(PhotonPlayer player)
    {
        player.ID = nextActor++;
        player.room = this;
        players.Add(player);
        if (players.Count == 1) masterId = player.ID;
    }

    /// <summary>Takes the player out; an empty room closes, a departed master passes to the lowest id left (returned).</summary>
    internal PhotonPlayer Remove(PhotonPlayer player)
    {
        players.Remove(player);
        player.room = null;
        if (players.Count == 0)
        {
            PhotonNetwork.rooms.Remove(this);
            return null;
        }
        if (masterId != player.ID) return null;
        var master = Sorted()[0];
        masterId = master.ID;
        return master;
    }

    /// <summary>Merges at once; everyone in the room hears of it one frame later.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues = null, bool webForward = false)
    {
        var changed = customProperties.Merge(propertiesToSet);
        if (this == PhotonNetwork.room) PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", changed);
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
    public bool IsVisible { get; set; } = true;
    public bool PublishUserId { get; set; }
}

/// <summary>
/// PUN's TypedLobby carries a lobby name and type; this one carries nothing, so all rooms share a
/// single list.
/// </summary>
public class TypedLobby { }

public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }
}

public class PhotonStream
{
    readonly List<object> data;
    int read;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = incomingData == null ? new List<object>() : incomingData.ToList();
    }

    public bool isWriting { get; private set; }
    public void SendNext(object obj) { data.Add(obj); }
    public object ReceiveNext() { return data[read++]; }
}

/// <summary>
/// This struct is empty here, while PUN's PhotonMessageInfo tells an RPC or serialize callback the
/// sending player and a timestamp.
/// </summary>
public struct PhotonMessageInfo { }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

/// <summary>
/// Only three targets are declared here; PUN also has buffered and via-server ones such as
/// AllBuffered and AllViaServer.
/// </summary>
public enum PhotonTargets { All = 0, Others = 1, MasterClient = 2 }

public enum PhotonLogLevel { ErrorsOnly = 0 }

/// <summary>
/// PUN also declares FillRoom and SerialMatching; this stub keeps only RandomMatching, and
/// JoinRandomRoom ignores the mode anyway.
/// </summary>
public enum MatchmakingMode : byte { RandomMatching = 2 }

public enum DisconnectCause { ExceptionOnConnect = 1023 }
