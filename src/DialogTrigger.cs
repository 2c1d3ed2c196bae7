/*
 * Shows a floating speech line when the player walks into this trigger. A random entry from
 * dialogs is translated and shown for 5 seconds, then a further 3 seconds pass before another line
 * can appear.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening.Core;
using DG.Tweening;

using MovementEffects;

using TMPro;

public class DialogTrigger : MonoBehaviour {
	
	public TextMeshPro text;
	public string[] dialogs;

	/// <summary>
	/// Stays true through the display and the cooldown, so repeated trigger entries are ignored
	/// until both have elapsed.
	/// </summary>
	bool shown;

	void Awake(){
		shown = false;
		text.gameObject.SetActive (false);
	}

	void ShowRandomDialog(){
		if (!shown) {
			shown = true;
			text.gameObject.SetActive (true);
			text.text = GameController.instance.lang.Translate (dialogs [UnityEngine.Random.Range (0, dialogs.Length)]);
			Timing.RunCoroutine (_HideDialog ());
		}
	}

	IEnumerator<float> _HideDialog(){
		yield return Timing.WaitForSeconds (5f);
		text.gameObject.SetActive (false);
		// Cooldown after hiding before another line can appear.
		yield return Timing.WaitForSeconds (3f);
		shown = false;
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.layer == Definitions.kPlayerLayer) {
			ShowRandomDialog ();
		}
	}
}
