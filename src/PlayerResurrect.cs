/*
 * Runs a revive countdown for the parent player while it is dead and some collider overlaps this
 * trigger. Overlapping colliders are tracked in a list, and the countdown stops once that list
 * empties. The countdown shows 3, 2, 1 one second apart, then calls Resurrect on the parent.
 * Enabling the object plays a hop tween, and disabling it kills the tween and the coroutine.
 */
using UnityEngine;
using MovementEffects;
using DG.Tweening;
using System.Collections.Generic;

public class PlayerResurrect : MonoBehaviour
{

	public TMPro.TextMeshPro counter;
	
	PlayerController player;
	Transform myTransform;
	IEnumerator<float> resRoutine;
	bool ressing;

	/// <summary>
	/// Holds the colliders inside the trigger, with no duplicates, so that one of several colliders
	/// leaving does not cancel the revive.
	/// </summary>
	List<Collider2D> col = new List<Collider2D>();

	void Awake(){
		player = GetComponentInParent<PlayerController>();
		myTransform = transform;
	}


	void OnEnable(){
		col.Clear();
		myTransform.DOLocalJump(myTransform.localPosition, 2f, 1, 1f);
	}
	void OnDisable(){
		myTransform.DOKill();
		if(resRoutine != null) Timing.KillCoroutines(resRoutine);
		ressing = false;
		col.Clear();
	}

	void OnTriggerEnter2D(Collider2D col){
		if(!this.col.Contains(col)) this.col.Add(col);

		// The ressing flag stops a second collider from starting a parallel countdown.
		if(player.dead && !ressing){
			ressing = true;
			counter.gameObject.SetActive(true);
			counter.text = "3";
			// GetComponent returns null for a collider that is not a player, and the coroutine
			// then skips its rescuer checks.
			resRoutine = Timing.RunCoroutine(_Resurrect(col.GetComponent<PlayerController>()));
		}
	}

	void StopResurrect(){
		ressing = false;
		counter.gameObject.SetActive(false);
		if(resRoutine != null) Timing.KillCoroutines(resRoutine);
	}

	IEnumerator<float> _Resurrect(PlayerController otherPlayer){
		// The countdown is cancelled if the rescuer's owner has the custom property "dead" equal
		// to 1. This is checked before each wait and once more at the end.
		if(otherPlayer != null && (int)otherPlayer.PhotonView.owner.customProperties["dead"] == 1){
			StopResurrect();
			yield break;
		}
		yield return Timing.WaitForSeconds(1f);
		counter.text = "2";

		if(otherPlayer != null && (int)otherPlayer.PhotonView.owner.customProperties["dead"] == 1){
			StopResurrect();
			yield break;
		}
		yield return Timing.WaitForSeconds(1f);
		counter.text = "1";

		if(otherPlayer != null && (int)otherPlayer.PhotonView.owner.customProperties["dead"] == 1){
			StopResurrect();
			yield break;
		}
		yield return Timing.WaitForSeconds(1f);

		if(otherPlayer != null && (int)otherPlayer.PhotonView.owner.customProperties["dead"] == 1){
			StopResurrect();
			yield break;
		}

		counter.gameObject.SetActive(false);
		ressing = false;
		// Re-checks dead because the player may have come back by other means during the three
		// seconds.
		if(player != null && player.dead){
			player.Resurrect();
		}
	}

	void OnTriggerExit2D(Collider2D col){
		this.col.Remove(col);

		if(this.col.Count <= 0){
			StopResurrect();
		}
	}
}
