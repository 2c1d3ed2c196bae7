using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's friends by uid, with the nickname last seen for each; kept in PlayerPrefs.
/// </summary>
public class FriendsController : MonoBehaviour
{
	const string kFriendsKey = "friends";

	Dictionary<string, string> friends = new Dictionary<string, string>();

	/// <summary>
	/// Saved as one "uid\tnickname" line per friend.
	/// </summary>
	void Awake()
	{
		foreach (string line in PlayerPrefs.GetString(kFriendsKey, string.Empty).Split('\n'))
		{
			string[] parts = line.Split('\t');
			if (parts.Length == 2)
			{
				friends[parts[0]] = parts[1];
			}
		}
	}

	void Save()
	{
		PlayerPrefs.SetString(kFriendsKey, string.Join("\n", friends.Select(f => f.Key + "\t" + f.Value)));
	}

	public bool HasFriends()
	{
		return friends.Count > 0;
	}

	public string[] Friends()
	{
		return friends.Keys.ToArray();
	}

	/// <summary>
	/// Called for every player met in a room; only friends are updated, when their nickname changed.
	/// </summary>
	public void UpdateFriend(string uid, string nickname)
	{
		if (friends.ContainsKey(uid) && friends[uid] != nickname)
		{
			friends[uid] = nickname;
			Save();
		}
	}

	/// <summary>
	/// Online, the other player is also sent a friend request, unless it is that player's request
	/// being accepted (ServerController.AcceptFriendRequest answers that one).
	/// </summary>
	public void AddFriend(string uid, string nickname, bool save)
	{
		friends[uid] = nickname;
		if (save)
		{
			Save();
		}
		if (!PhotonNetwork.offlineMode && !GameController.instance.server.friendRequest.list.GetComponentsInChildren<UI_FriendRequestAction>().Any(r => r.requester == uid))
		{
			PhotonNetwork.SendFriendRequest(uid);
		}
	}

	public void RemoveFriend(string uid)
	{
		friends.Remove(uid);
		Save();
	}

	/// <summary>
	/// Empty for a uid that is not a friend.
	/// </summary>
	public string Nickname(string uid)
	{
		string nickname;
		return friends.TryGetValue(uid, out nickname) ? nickname : string.Empty;
	}

	public bool IsFriend(string uid)
	{
		return friends.ContainsKey(uid);
	}
}
