/*
 * One row in a room's player list, showing a nickname and race face and offering an add-friend
 * button for other players who are not yet friends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RoomListItem : MonoBehaviour {
	
	public Text title;
	public string uid;
	public GameObject addFriendButton;
	public Image characterFace;

	string nickname;
	
	/// <summary>
	/// Pass self true for the local player's own row, which never shows the add-friend button.
	/// </summary>
	public void Init(string nickname, string uid, int race, bool self = true){
		title.text = nickname;
		this.uid = uid;
		this.nickname = nickname;
		characterFace.sprite = GameController.instance.hud.characterCreate.RaceAssetAtIndex (race).sprite;
		if (self != true) {
			addFriendButton.SetActive (!GameController.instance.friends.IsFriend (uid));		
		} else {
			addFriendButton.SetActive (false);		
		}
	}
	
	public void Join(){
	}

	/// <summary>
	/// Hides the button after adding so the same player cannot be added twice from this row.
	/// </summary>
	public void AddFriend(){
		GameController.instance.friends.AddFriend(uid, nickname, true);
		GameController.instance.hud.message.Show (Definitions.kAddedFriendText, true);
		addFriendButton.SetActive (false);
	}
}
