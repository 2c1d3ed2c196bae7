/*
 * Teleport list entry for one zone, filled in by Init from a ZoneAsset. Activate checks that no
 * other online player is in a zone and pays the zone's cost, then after 0.25 s disables the host
 * portal, hides the teleport panel and enables the teleporter for this zone.
 */
using UnityEngine;

using TMPro;

public class UI_TeleportButton : MonoBehaviour {

	public UnityEngine.UI.Image image;
	public TextMeshProUGUI title;
	public TextMeshProUGUI difficulty;
	public TextMeshProUGUI desc;
	public int zone;
	public int map;

	public GameObject requirementsContainer;
	public TextMeshProUGUI requireCost;
	public TextMeshProUGUI startButtonText;

	ZoneAsset zoneAsset;

	public void Init(int zone, ZoneAsset zoneAsset){
		this.zoneAsset = zoneAsset;
		this.zone = zone;
		title.text = GameController.instance.lang.Translate(zoneAsset.zoneTitle);

		image.sprite = zoneAsset.zoneImage;
		// A zone without a description hides the text field entirely.
		if (zoneAsset.desc != string.Empty) {
			desc.gameObject.SetActive(true);
			desc.text = GameController.instance.lang.Translate(zoneAsset.desc);	
		} else {
			desc.gameObject.SetActive(false);
		}

		// A cost of zero hides the requirements row.
		if (zoneAsset.cost == 0) {
			requirementsContainer.SetActive(false);
		} else {
			requirementsContainer.SetActive(true);
			requireCost.text = Definitions.PriceString(zoneAsset.cost);
		}

		startButtonText.text = GameController.instance.lang.Translate(Definitions.kActivateText);
	}

	public void Activate(){
		if (CanActivate()) {
			// Invoke finds the method by its string name, so renaming ActivatePortal would
			// silently stop the teleport.
			Invoke("ActivatePortal", 0.25f);
		}
	}

	void ActivatePortal(){
		GameController.instance.town.hostPortal.Disable();
		// Passing true here plays the click sound on hide.
		GameController.instance.hud.teleport.Hide(true);
		GameController.instance.town.EnableTeleporter (zone);
		MyAnalytics.LogClick(zoneAsset.zoneTitle, "ActivateZone");
	}

	/// <summary>
	/// Has a side effect: on success it removes the cost items, so each call that returns true
	/// charges the player.
	/// </summary>
	bool CanActivate(){	
		if (!PhotonNetwork.offlineMode) {
			for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++) {
				// Reads each other player's "zone" custom property; any value other than -1 blocks
				// activation for everyone.
				int checkZone = (int)PhotonNetwork.otherPlayers [i].customProperties ["zone"];
				if (checkZone != -1) {
					GameController.instance.hud.message.Show (Definitions.kPortalAllPlayers, true);
					return false;
				}
			}
		}

		if (zoneAsset.cost == 0) {
			return true;
		} else {
			if (GameController.instance.hud.inventory.HaveItems(zoneAsset.costAsset.id, zoneAsset.cost)) {
				GameController.instance.hud.inventory.RemoveItems(zoneAsset.costAsset.id, zoneAsset.cost);
				return true;
			} else {
				GameController.instance.hud.message.Show(Definitions.kZoneCostNeed, true);
				return false;
			}
		}
	}
}
