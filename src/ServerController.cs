using UnityEngine;

/// <summary>
/// Game messages that go through the server: who hosts the room, starting everyone's game, friend
/// requests and restoring an old account.
/// </summary>
public class ServerController : Photon.MonoBehaviour
{
	public UI_FriendRequest friendRequest;

	/// <summary>
	/// The master tells everyone in the room, the new player included, who the host is.
	/// </summary>
	public void GetTime(PhotonPlayer player)
	{
		if (PhotonNetwork.isMasterClient)
		{
			GameController.instance.networkManager.photonView.RPC("HostPlayerId", PhotonTargets.All, NetworkManager.hostId);
		}
	}

	/// <summary>
	/// The host started: every player in the room starts too.
	/// </summary>
	public void StartingGame()
	{
		photonView.RPC("RPCStartGame", PhotonTargets.All);
	}

	[PunRPC]
	void RPCStartGame()
	{
		if (!GameController.instance.Playing)
		{
			GameController.instance.StartGame();
		}
		GameController.instance.hud.playerIndicator.Joined();
	}

	public void AcceptFriendRequest(string uid)
	{
		PhotonNetwork.AcceptFriendRequest(uid);
	}

	/// <summary>
	/// Sent by the network when another player asks to be friends.
	/// </summary>
	void OnFriendRequest(string uid, string nickname)
	{
		friendRequest.AddRequest(uid, nickname);
		friendRequest.Show();
	}

	/// <summary>
	/// Takes over the account with that uid; an empty code does nothing.
	/// </summary>
	public void ReAcc(string code)
	{
		if (code == string.Empty)
		{
			return;
		}
		GameController.instance.uid = code;
		PlayerPrefs.SetString("uid", code);
		GameController.instance.hud.menu.SetUID(code);
		GameController.instance.hud.message.Show("Account restored", true);
	}
}
