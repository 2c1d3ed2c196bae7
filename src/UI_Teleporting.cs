/*
 * Teleport panel that toggles open and closed with a darkened backdrop and lists zone buttons.
 * AddZone builds one UI_TeleportButton per zone under list.
 */
using UnityEngine;

using DG.Tweening;

public class UI_Teleporting : MonoBehaviour {

	public GameObject mainContainer;
	public Transform list;
	public GameObject zonePrefab;
	public UnityEngine.UI.Image alpha;

	public void Show(){
		// Calling Show while open closes the panel, so one button toggles it.
		if (mainContainer.activeInHierarchy) {
			Hide();
		} else {
			GameController.instance.sound.PlayClick ();
			
			alpha.color = Definitions.m_FadedBlack;
			alpha.enabled = true;
			// Fades the backdrop from Definitions.m_FadedBlack to 85% opacity over 0.3 s.
			alpha.DOFade (0.85f, 0.3f);
			mainContainer.SetActive (true);
		}
	}

	public void Hide(bool sound = true){
		if (sound == true) {
			GameController.instance.sound.PlayClick ();
		}
		alpha.enabled = false;
		mainContainer.SetActive (false);
	}

	public void AddZone(int i, ZoneAsset zoneAsset){
		GameObject button = Instantiate (zonePrefab);
		// False keeps the prefab's local layout rather than its world position under the list.
		button.transform.SetParent (list, false);		
		button.GetComponent<UI_TeleportButton>().Init(i, zoneAsset);
	}


	void OnDisable(){
		// Stops the backdrop fade without jumping it to its end value.
		alpha.DOKill (false);
	}
}
