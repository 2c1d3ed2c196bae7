/*
 * One friend request row. Init stores the requester and nickname. Accept tells the server, adds
 * the friend and shows a message, while Decline only plays a click. Both end in Hide, which
 * releases the row to the shared pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FriendRequestAction : MonoBehaviour {

	public string requester;
	public string nickname;
	public Text nicknameText;

	public void Init(string requester, string nickname) {
		this.requester = requester;
		this.nickname = nickname;
		nicknameText.text = nickname;
	}

	public void Accept() {
		GameController.instance.sound.PlayClick ();
		GameController.instance.server.AcceptFriendRequest (this.requester);
		GameController.instance.friends.AddFriend (this.requester, this.nickname, true);
		GameController.instance.hud.message.Show (Definitions.kAddedFriendText, true);
		this.Hide ();
	}

	public void Decline() {
		GameController.instance.sound.PlayClick ();
		this.Hide ();
	}

	public void Hide() {
		// Emptied so a pooled row no longer matches this uid in AddRequest's duplicate check.
		this.requester = string.Empty;
		FastPoolManager.GetPool(UI_FriendRequest.m_PrefabID).FastDestroy(gameObject);

	}
}
