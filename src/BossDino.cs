/*
 * Boss variant of the charging enemy that sometimes leaps at its target instead of charging along
 * the ground. It replaces the inherited movement loop, which picks between the jump and the
 * inherited _Charge, and reuses Charger's charge handle, animator flags and target transform.
 */
using UnityEngine;
using System.Collections.Generic;

using MovementEffects;

public class BossDino : Charger {

	/// <summary>
	/// Scratch copy of unit.jumpForce, rebuilt before every jump so the stored force is never
	/// changed.
	/// </summary>
	Vector2 jumpForce;

	protected override IEnumerator<float> _Move(){
		while (alive && GameController.instance.Playing) {
			yield return Timing.WaitForSeconds(0.1f);
			if (target != null && target.activeInHierarchy) {
				SetDirection();
					// Random.Range on ints excludes the upper bound, so this draws 0 to 9 and
					// jumps on 0, 1 or 2, a 3 in 10 chance.
					if (Random.Range(0, 10) <= 2) {
						// Both branches store the coroutine in charge and wait on it, so a new
						// attack starts only after the previous one ends.
						charge = Timing.RunCoroutine (_JumpCharge (), GetInstanceID().ToString());
					yield return Timing.WaitUntilDone (charge);
					} else {
						charge = Timing.RunCoroutine (_Charge (), GetInstanceID().ToString());
					yield return Timing.WaitUntilDone (charge);
					}
				}
			}
		yield return 0;
		}

	protected IEnumerator<float> _JumpCharge(){
		
		anim.SetBool (Definitions.anim_Charging, true);
		yield return Timing.WaitForSeconds (1.5f);
		anim.SetBool (Definitions.anim_Move, true);
		
		if (targetTransform != null) {
			// Here the sign is taken directly (1 when the target is to the right), because the
			// force is applied along +x rather than along Vector2.left as in _Charge.
			float dir = myTransform.position.x < targetTransform.position.x ? 1 : -1;
			SetDirection();
			jumpForce = unit.jumpForce;
			// Example: jumpForce (200, 400) with the target on the left becomes (-200, 400).
			jumpForce.x = unit.jumpForce.x * dir;
			rigid.AddForce(jumpForce);
			anim.SetBool (Definitions.anim_Charging, false);
			anim.SetBool (Definitions.anim_Move, false);
		}
		yield return Timing.WaitForSeconds (1.5f);
	}
}
