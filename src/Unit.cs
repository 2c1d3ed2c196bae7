using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

/// <summary>
/// A living object of the world (enemies and NPCs): its unit stats, hit points, body and animator,
/// and the hit effects it shows.
/// </summary>
public class Unit : Objects
{
	public UnitAsset unit;
	protected int hp;
	protected Rigidbody2D rigid;
	[SerializeField]
	protected Animator anim;

	protected override void Setup()
	{
		rigid = GetComponent<Rigidbody2D>();
	}

	public virtual void Init(Vector2 pos)
	{
		myTransform.localPosition = pos;
		hp = unit.maxHp;
		alive = true;
	}

	/// <summary>
	/// Returns true while the unit survives the hit.
	/// </summary>
	public virtual bool TakeDamage(int damage, float knockbackMultiplier)
	{
		hp -= damage;
		DamageText(damage);
		return hp > 0;
	}

	public virtual void HostRestart()
	{
	}

	public virtual void KillCo()
	{
	}

	protected void DamageText(int damage)
	{
		GameObject text = FastPoolManager.GetPool(Definitions.kDmgTextPoolId).FastInstantiate();
		text.GetComponent<global::DamageText>().SetDamage(damage, null, false, myTransform.position);
	}

	protected void HitSound()
	{
		GameController.instance.sound.PlaySfx(itemAsset.hitSound);
	}

	protected void DeathSound()
	{
		GameController.instance.sound.PlaySfx(itemAsset.deadSound);
	}

	/// <summary>
	/// Blinks the sprite twice; the coroutine carries the instance tag so KillCo stops it.
	/// </summary>
	protected void Flash()
	{
		Timing.RunCoroutine(_Flash(), GetInstanceID().ToString());
	}

	IEnumerator<float> _Flash()
	{
		for (int i = 0; i < 2; i++)
		{
			sprite.enabled = false;
			yield return Timing.WaitForSeconds(0.03f);
			sprite.enabled = true;
			yield return Timing.WaitForSeconds(0.03f);
		}
	}
}
