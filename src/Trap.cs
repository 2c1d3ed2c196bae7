/// <summary>
/// A block that enemies attack; it breaks when its hit points run out.
/// </summary>
public class Trap : Objects
{
	int hp;

	protected override void Setup()
	{
		hp = itemAsset.maxhp;
		alive = true;
	}

	public override bool TakeHit(int dmg)
	{
		hp -= dmg;
		FastPoolManager.GetPool(Definitions.kDmgTextPoolId).FastInstantiate().GetComponent<DamageText>().SetTrapDamage(dmg, null, false, myTransform.position);
		if (hp <= 0)
		{
			alive = false;
			Remove();
			return false;
		}
		return true;
	}
}
