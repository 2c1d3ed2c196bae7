/*
 * Heals the game controller's living player by value when a 2D trigger touches them, showing heal
 * text and playing a sound. The collider is switched on at each enable and off again 0.06 seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class PlayerDetector : MonoBehaviour {

	public int value = 0;
	private Collider2D collider;
	/// <summary>
	/// Cached once so each enable reuses the same delay object.
	/// </summary>
	private WaitForSeconds wait = new WaitForSeconds(0.06f);

	private void Awake ()
	{
		collider = GetComponent<Collider2D>();
		// Kept off until OnEnable, so contacts count only in the short window after each
		// activation.
		collider.enabled = false;
	}

	private void OnEnable () 
	{
		collider.enabled = true;
		StartCoroutine (_Trigger());
	}

	IEnumerator _Trigger ()
	{
		yield return wait;
		collider.enabled = false;
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.gameObject.layer == Definitions.kPlayerLayer && col.gameObject == GameController.instance.player.gameObject && !GameController.instance.player.dead)
		{
			GameController.instance.player.AddHP(value);
			GameController.instance.player.HealText(value);
			GameController.instance.sound.PlaySfx(Sfx.healing);
		}
	}
}
