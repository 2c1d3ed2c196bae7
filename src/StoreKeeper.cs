using UnityEngine;

/// <summary>
/// An NPC that sells: talking opens the shop with its items.
/// </summary>
public class StoreKeeper : Npc
{
	public ItemAsset[] items;

	public override void Talk()
	{
		GameController.instance.hud.ShowShop(items);
	}
}
