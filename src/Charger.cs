/*
 * Ground enemy that finds the nearest target in a flat box around itself and charges at it in
 * timed bursts. The _Move loop polls every 0.1 s and starts one _Charge at a time, waiting for it
 * to finish. FindTarget sets the shared target transform that _Charge and BossDino read, and
 * toggles the animator as targets appear and disappear.
 */
using UnityEngine;
using System.Collections.Generic;

using MovementEffects;

public class Charger : Enemy {

	/// <summary>
	/// Handle of the running charge coroutine; subclasses store their own attacks here too.
	/// </summary>
	protected IEnumerator<float> charge;

	/// <summary>
	/// When true, targeting falls back to the base class search instead of the box scan below.
	/// </summary>
	public bool useSphereFindTarget;

	protected override IEnumerator<float> _Move(){
		while (alive && GameController.instance.Playing) {
			yield return Timing.WaitForSeconds(0.1f);
			if (target != null && target.activeInHierarchy) {
				SetDirection();
				charge = Timing.RunCoroutine(_Charge(), GetInstanceID().ToString());
				yield return Timing.WaitUntilDone (charge);
			}
		}
		yield return 0;
	}

	protected override GameObject FindTarget () {
		if (useSphereFindTarget) {
			return base.FindTarget();
		}
		//prepare box overlap
		Vector2 topLeft = myTransform.position;
		topLeft.x -= unit.sightRange / 2;
		Vector2 bottomRight = topLeft;

		// Example: at (10, 0) with sightRange 8 the box spans x 6 to 14 and, after the next two
		// steps, y -2 to 2.
		bottomRight.x += unit.sightRange;
		//allow to detect a little above
		bottomRight.y += 2;
		//a little lower
		topLeft.y -= 2;
		//scan area for targetable objects
		int count = Physics2D.OverlapAreaNonAlloc (topLeft, bottomRight, results, unit.seekingLayer);
		
		if (count > 0) {
			//start detecting enemies
			if (!anim.enabled) {
				anim.enabled = true;
			}
			if (target != null) {
				//drop existing target if it is no longer alive
				if (target.layer == Definitions.kPlayerLayer) {
					PlayerController pc = GetPlayerController(target);
					if (pc == null || pc.dead) {
						target = null;
						targetTransform = null;
					}	
				} else if (target.layer == Definitions.kBlockTrap) {
					Trap trap = GetTrap(target);
					if (trap == null || !trap.alive) {
						target = null;
						targetTransform = null;
					}	
				}
			}
			// Starting from the current target's distance (or 100 when there is none) means a hit
			// replaces the target only if it is closer.
			float dist = targetTransform != null ? Vector2.Distance (myTransform.position, targetTransform.position) : 100;
			for (var i = 0; i < count; i++) {
				if (results [i] != null) {
					float checkDist = Vector2.Distance (myTransform.position, results [i].transform.position);
					if (checkDist < dist) {
						dist = checkDist;
						targetTransform = results [i].transform;
					}
				}
			}
			
			// Returns the closest hit, or the kept target if no hit was nearer.
			return targetTransform.gameObject;
		} else {
			//stop detecting
			if (anim.enabled) {
				anim.enabled = false;
			}
			Timing.RunCoroutine(_RefreshCollider());
			return null;
		}
	}

	protected IEnumerator<float> _Charge(){

		anim.SetBool (Definitions.anim_Charging, true);
		yield return Timing.WaitForSeconds (1.5f);
		anim.SetBool (Definitions.anim_Move, true);

		if (targetTransform != null) {
			float time = 0;
			// The sign is inverted because the push below is along Vector2.left: a target to the
			// right gives -1, turning the force toward +x.
			float dir = myTransform.position.x < targetTransform.position.x ? -1 : 1;
			SetDirection();
			// Adds one push every 0.1 s until the summed time reaches 1, about ten pushes.
			while (time < 1) {
				yield return Timing.WaitForSeconds(0.1f);
				time += 0.1f;
				rigid.AddForce(Vector2.left * unit.moveSpeed * dir);
			}
			anim.SetBool (Definitions.anim_Charging, false);
			anim.SetBool (Definitions.anim_Move, false);
		}
		// Short recovery before _Move may start the next charge.
		yield return Timing.WaitForSeconds (0.5f);

	}
}
