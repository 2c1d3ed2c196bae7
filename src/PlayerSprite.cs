/*
 * Animates the player's sprite. Jump spins it one full turn, with the direction set by
 * player.Left, and Flash blinks every cached child SpriteRenderer twice.
 */
using UnityEngine;
using DG.Tweening;
using MovementEffects;
using System.Collections.Generic;

public class PlayerSprite : MonoBehaviour
{

	[SerializeField]
	Transform spriteTransform;

	PlayerController player;
	/// <summary>
	/// Cached once in Awake, so renderers added later are not flashed.
	/// </summary>
	SpriteRenderer[] sprites;

	Vector3 m_LeftFlip = new Vector3(0f,0f, 360f);
	Vector3 m_RightFlip = new Vector3(0f,0f, -360f);
	
	void Awake(){
		player = GetComponentInParent<PlayerController>();
		sprites = GetComponentsInChildren<SpriteRenderer>();
	}

	public void Jump(){
		// Completing the running spin first keeps repeated jumps from stacking rotations.
		spriteTransform.DOComplete();
		// FastBeyond360 makes a target of ±360 spin a whole turn instead of resolving to no
		// rotation.
		spriteTransform.DOLocalRotate(player.Left ? m_LeftFlip : m_RightFlip, 0.45f, RotateMode.FastBeyond360);
	}

	public void Flash(){
		try{
			Timing.RunCoroutine(_Flash());
		}catch(System.NullReferenceException){}
	}

	/// <summary>
	/// Four 0.03 s steps turn the sprites off, on, off and on, about 0.12 s in total, so they
	/// always end visible.
	/// </summary>
	IEnumerator<float> _Flash(){
		yield return Timing.WaitForSeconds(0.03f);
		if(gameObject != null){
			for(int i=0; i<sprites.Length; i++){
				sprites[i].enabled = false;
			}
		}
		yield return Timing.WaitForSeconds(0.03f);
		if(gameObject != null){
			for(int i=0; i<sprites.Length; i++){
				sprites[i].enabled = true;
			}
		}
		yield return Timing.WaitForSeconds(0.03f);
		if(gameObject != null){
			for(int i=0; i<sprites.Length; i++){
				sprites[i].enabled = false;
			}
		}
		yield return Timing.WaitForSeconds(0.03f);
		if(gameObject != null){
			for(int i=0; i<sprites.Length; i++){
				sprites[i].enabled = true;
			}
		}
	}

	/// <summary>
	/// Killing the tweens stops a spin from continuing on a disabled object.
	/// </summary>
	void OnDisable(){
		spriteTransform.DOKill();
	}
}
