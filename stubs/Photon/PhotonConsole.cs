// Stand-in for the other players of Photon PUN classic: the console's "peer" commands make remote players come and go, set player and room properties, call RPCs on our objects, make the master's objects and send friend requests.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonConsole
{
    const string Usage = "peer join <uid> [nickname] [race] [room] | leave <uid> | set <uid> <key> <value> | room <room> <key> <value> | call <object> <method> [args] | instantiate <prefab> <x> <y> [data] | request <uid> <nickname>";

    /// <summary>The words after "peer".</summary>
    public static void Peer(string[] args)
    {
        switch (args.Length == 0 ? "" : args[0])
        {
            case "join": Join(args[1], args.Length > 2 ? args[2] : args[1], args.Length > 3 ? int.Parse(args[3]) : 0, args.Length > 4 ? args[4] : null); break;
            case "leave": Leave(Find(args[1])); break;
            case "set": Set(Find(args[1]), args[2], args[3]); break;
            case "room": SetRoom(PhotonNetwork.rooms.FirstOrDefault(r => r.name == args[1]) ?? throw new ArgumentException("no room " + args[1]), args[2], args[3]); break;
            case "call": Call(args[1], args[2], args.Skip(3).ToArray()); break;
            case "instantiate": Instantiate(args[1], new Vector3(float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture), 0), args.Skip(4).Select(Value).ToArray()); break;
            case "request":
                Host.Log.Write("[network] friend request from " + args[1] + " (" + args[2] + ")");
                PhotonNetwork.Send("OnFriendRequest", args[1], args[2]);
                break;
            default: Host.Log.Write("usage: " + Usage); break;
        }
    }

    static PhotonPlayer Find(string uid) { return PhotonNetwork.peers.FirstOrDefault(p => p.name == uid) ?? throw new ArgumentException("no peer " + uid); }

    /// <summary>
    /// The player comes online with the properties the game gives every player; with a room name it joins or makes that room,
    /// without one it joins ours if we are in one.
    /// </summary>
    static void Join(string uid, string nickname, int race, string roomName)
    {
        var peer = PhotonNetwork.peers.FirstOrDefault(p => p.name == uid);
        if (peer == null)
        {
            peer = new PhotonPlayer(0, false, uid);
            PhotonNetwork.peers.Add(peer);
            Host.Log.Write("[network] " + uid + " is online");
        }
        else Depart(peer);
        peer.customProperties = new Hashtable
        {
            { "shield", 0 }, { "helm", 0 }, { "body", 0 }, { "weap", 0 }, { "race", race }, { "dead", 0 }, { "zone", -1 }, { "nickname", nickname }
        };
        var target = roomName == null ? PhotonNetwork.room : PhotonNetwork.rooms.FirstOrDefault(r => r.name == roomName);
        if (target == null && roomName != null)
        {
            // Made the way the game makes its rooms, by a player on the server's current version.
            var options = new RoomOptions { MaxPlayers = 4, CustomRoomProperties = new Hashtable { { "started", false } } };
            target = new Room(roomName, options, Host.Settings.ServerVersion);
            PhotonNetwork.rooms.Add(target);
        }
        if (target == null) return;
        if (target.full)
        {
            Host.Log.Write("[network] " + uid + " cannot join room " + target.name + ": full");
            return;
        }
        target.Add(peer);
        Host.Log.Write("[network] " + uid + " joined room " + target.name);
        if (target != PhotonNetwork.room) return;
        foreach (var spawn in PhotonNetwork.spawns.Where(s => s.local != null).ToArray()) PhotonNetwork.MakeFor(peer, spawn);
        PhotonNetwork.Send("OnPhotonPlayerConnected", peer);
    }

    static void Leave(PhotonPlayer peer)
    {
        Depart(peer);
        PhotonNetwork.peers.Remove(peer);
        Host.Log.Write("[network] " + peer.name + " is offline");
    }

    /// <summary>Out of its room; in ours, its objects go, the master passes if it was master, and we hear of it.</summary>
    static void Depart(PhotonPlayer peer)
    {
        var from = peer.room;
        if (from == null) return;
        bool ours = from == PhotonNetwork.room;
        var master = from.Remove(peer);
        Host.Log.Write("[network] " + peer.name + " left room " + from.name);
        if (!ours) return;
        foreach (var o in PhotonNetwork.remoteObjects.Where(o => o.owner == peer).ToArray())
        {
            PhotonNetwork.remoteObjects.Remove(o);
            UnityEngine.Object.Destroy(o.go);
        }
        if (master != null)
        {
            Host.Log.Write("[network] master is now " + master.name);
            PhotonNetwork.Send("OnMasterClientSwitched", master);
        }
        PhotonNetwork.Send("OnPhotonPlayerDisconnected", peer);
    }

    static void Set(PhotonPlayer peer, string key, string word)
    {
        object value = Value(word);
        Host.Log.Write("[network] " + peer.name + " set " + key + " = " + value);
        peer.SetCustomProperties(new Hashtable { { key, value } });
    }

    /// <summary>A room property set by that room's master, e.g. "started" true when a remote host starts its game.</summary>
    static void SetRoom(Room room, string key, string word)
    {
        object value = Value(word);
        Host.Log.Write("[network] room " + room.name + " set " + key + " = " + value);
        room.SetCustomProperties(new Hashtable { { key, value } });
    }

    /// <summary>An int when it parses, true/false as a bool, else the text.</summary>
    static object Value(string word)
    {
        if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) return n;
        if (bool.TryParse(word, out bool b)) return b;
        return word;
    }

    /// <summary>
    /// The master's scene object arriving on our side, as our master prints it for the others: prefab, x, y, then its instantiation data.
    /// Its first state (position, rotation) comes with it; no later one does.
    /// </summary>
    static void Instantiate(string prefab, Vector3 position, object[] data)
    {
        if (!PhotonNetwork.Prefabs.ContainsKey(prefab))
        {
            Host.Log.Write("[network] no prefab " + prefab);
            return;
        }
        var go = PhotonNetwork.Make(prefab, position, Quaternion.identity, 0, data.Length == 0 ? null : data);
        Host.Log.Write("[network] the master instantiated " + go.name);
        foreach (var b in go.components.OfType<UnityEngine.MonoBehaviour>().ToArray())
            Host.Messages.Call(b, "OnPhotonSerializeView", new PhotonStream(false, new object[] { position, Quaternion.identity }), new PhotonMessageInfo());
    }

    /// <summary>A remote player's RPC arriving on our object: the [PunRPC] method of that name, its arguments read from the words.</summary>
    static void Call(string objectName, string method, string[] words)
    {
        var go = GameObject.Find(objectName);
        if (go == null)
        {
            Host.Log.Write("[network] no object " + objectName);
            return;
        }
        foreach (var b in go.components.OfType<UnityEngine.MonoBehaviour>().ToArray())
            for (var t = b.GetType(); t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.IsDefined(typeof(PunRPC)) && x.GetParameters().Length == words.Length);
                if (m == null) continue;
                var ps = m.GetParameters();
                Host.Log.Write("[network] rpc from others: " + objectName + "." + method + "(" + string.Join(", ", words) + ")");
                try { m.Invoke(b, words.Select((w, i) => Read(w, ps[i].ParameterType)).ToArray()); }
                catch (TargetInvocationException e) { Host.Log.Exception(e.InnerException); }
                return;
            }
        Host.Log.Write("[network] no rpc " + method + " with " + words.Length + " arguments on " + objectName);
    }

    /// <summary>Numbers, true/false, enum names, text, and vectors written x,y[,z].</summary>
    static object Read(string word, Type type)
    {
        if (type == typeof(Vector3) || type == typeof(Vector2))
        {
            var n = word.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            var v = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            return type == typeof(Vector2) ? (object)(Vector2)v : v;
        }
        if (type.IsEnum) return Enum.Parse(type, word, true);
        return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }
}
