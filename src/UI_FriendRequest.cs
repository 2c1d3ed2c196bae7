/*
 * Lists pending friend requests as rows taken from pool 5767, adding at most one row per requester
 * uid. Clear calls Hide on each row, which hands it back through FastDestroy.
 */
using UnityEngine;

public class UI_FriendRequest : MonoBehaviour {
	public static int m_PrefabID = 5767;
	public GameObject mainContainer;
	public Transform list;

	public void Show() {
		this.mainContainer.SetActive (true);
	}

	public void Clear() {
		for (int i = 0; i < this.list.childCount; i++) {
			this.list.GetChild (i).GetComponent<UI_FriendRequestAction> ().Hide ();
		}
	}

	public void AddRequest(string uid, string nickname) {
		bool isNew = true;
		// A uid already shown on any row blocks a second row.
		for (int i = 0; i < this.list.childCount; i++) {
			if (this.list.GetChild (i).GetComponent<UI_FriendRequestAction> ().requester == uid) {
				isNew = false;
				break;
			}
		}
		if (isNew) {
			GameObject item = FastPoolManager.GetPool (m_PrefabID).FastInstantiate (null);
			// Passing false places the pooled row by local layout, not its old world position.
			item.transform.SetParent (this.list, false);
			item.GetComponent<UI_FriendRequestAction> ().Init (uid, nickname);
		}
	}
}
