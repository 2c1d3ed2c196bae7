/*
 * Gathers item totals from the saved storage file and three inventory slot files, adds a few
 * counters, and serializes them to JSON. It posts the JSON with the user id to a remote form.
 * Validate does nothing unless CUSTOMLOG is set, and it runs only on every tenth call for
 * Simplified Chinese or every fifteenth otherwise. Any exception ends the call silently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ValController : MonoBehaviour {

	private Dictionary<int,int> itemsList = new Dictionary<int,int>();
	private List<InventoryItem> _inventory = new List<InventoryItem> ();
	private InventoryItem[] _items;
	private int counter = 0;
	private static ValController _instance;

	public static ValController instance {
		get {
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
	}

	public void Validate() {
		if (!ServerCheck.CUSTOMLOG) return;
		if (GameController.instance.lang.IsSimplifiedChinese) {
			// Counter starts at 0, so call 1 runs, then calls 11, 21 and so on. The counter rises
			// on every call.
			if (counter % 10 != 0) {
				counter++;
				return;
			}
			counter++;
		} else {
			if (counter % 15 != 0) {
				counter++;
				return;
			}
			counter++;
		}
		try {
			if (GameController.instance.uid == null || GameController.instance.uid ==  string.Empty)
				return;
			_items = null;
			itemsList.Clear ();
			_inventory.Clear ();
			string path = Definitions.m_CharacterSavePath + "&tag=storage";
			if (ES2.Exists(path)) {
				_items = ES2.LoadArray<InventoryItem>(path);
				for (int i = 0; i < _items.Length; i++) {
					// Ids -1 and 0 are skipped, and entries sharing an id are summed: stacks of 5
					// and 3 give 8.
					if (_items[i].assetId != -1 && _items[i].assetId != 0) {
						if (itemsList.ContainsKey (_items [i].assetId)) {
							itemsList [_items [i].assetId] += _items [i].quantity;
						} else {
							itemsList.Add (_items [i].assetId, _items [i].quantity);
						}
					}
				}
			}

			// Slots 0 to 2 add into the same totals as storage.
			for (int j = 0; j < 3; j++) {
				string path2 = Definitions.m_CharacterSavePath + "&tag=inventory_pSlot" + j;
				if (ES2.Exists (path2)) {
					_inventory = ES2.LoadList<InventoryItem> (path2);
					for (int k = 0; k < _inventory.Count; k++) {
						if (_inventory[k].assetId != -1 && _inventory[k].assetId != 0) {
							if (itemsList.ContainsKey (_inventory [k].assetId)) {
								itemsList [_inventory [k].assetId] += _inventory [k].quantity;
							} else {
								itemsList.Add (_inventory [k].assetId, _inventory [k].quantity);
							}
						}
					}
				}
			}
			// Add throws if a saved item already uses one of these fixed keys, and the catch then
			// ends the call without sending.
			itemsList.Add (777002, GameController.instance.goods.SpentGems);
			itemsList.Add (777003, AdManager.instance.ViewCount);
			if (ES2.Exists (Definitions.m_CharacterSavePath + "&tag=nsess"))
				itemsList.Add (777004, ES2.Load<int> (Definitions.m_CharacterSavePath + "&tag=nsess"));
			itemsList.Add (777005, GameController.instance.goods.Gems);
			var data = (string)MiniJSON.Json.Serialize (itemsList);
			StartCoroutine (_SaveValiation(GameController.instance.uid, data));
		} catch(System.Exception) {

		}
	}

	/// <summary>
	/// Either result just waits a frame before the request is disposed.
	/// </summary>
	IEnumerator _SaveValiation(string from, string data) {
		string url = "https://validation.example/app/psg2datavalidate.php";
		WWWForm form = new WWWForm ();
		form.AddField ("uid", from);
		form.AddField ("data", data);
		WWW hs_get = new WWW(url, form);
		yield return hs_get;

		if(hs_get.error != null){
			yield return null;
		}
		else{
			yield return null;
		}
		hs_get.Dispose();
	}
}
