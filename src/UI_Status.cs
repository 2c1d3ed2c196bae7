/*
 * Shows and times player status icons, one child of statusContainer per UnitStatus value.
 * AddStatus records the status on the player's stats, shows its icon and, for a positive time,
 * starts a countdown that ends in RemoveStatus.
 */
using UnityEngine;
using System.Collections;

using MovementEffects;

public class UI_Status : MonoBehaviour {

	public Transform statusContainer;

	void Start(){
	}

	/// <summary>
	/// StopAllCoroutines stops only coroutines started with StartCoroutine on this component, which
	/// are the countdowns.
	/// </summary>
	public void Reset(){
		 StopAllCoroutines();
		 for (var i = 0; i < statusContainer.childCount; i++) {
			statusContainer.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public void ShowStatus(UnitStatus status){
		// The enum value is used as the child index, so the children must be ordered to match
		// UnitStatus.
		statusContainer.GetChild ((int)status).gameObject.SetActive(true);
	}
	
	public void HideStatus(UnitStatus status){
		statusContainer.GetChild ((int)status).gameObject.SetActive(false);
	}

	public void AddStatus(UnitStatus status, float time){
		// The icon and countdown start only when the stats accept the status.
		if (GameController.instance.player.Stats.AddStatus(status)) {	
			ShowStatus(status);
			// With a time of zero or less the status stays until RemoveStatus is called.
			if (time > 0) {
				GameController.instance.player.StatusCountdown(status);
				StartCoroutine(_Countdown (status, time));
			}
		}
	}
	
	public void RemoveStatus(UnitStatus status){
		GameController.instance.player.Stats.RemoveStatus(status);
		GameController.instance.player.RemoveStatusCountdown(status);
		HideStatus(status);
	}

	IEnumerator _Countdown(UnitStatus status, float time){
		yield return new WaitForSeconds(time);
		RemoveStatus (status);
	}
}
