/*
 * NPC whose talk action opens the inventory and crafting panel with the weapons list shown.
 */
using UnityEngine;

public class Crafter : Npc {

	public override void Talk(){
		Trade ();
	}

	public override void Trade(){
		GameController.instance.hud.ShowInventory (true);
		GameController.instance.hud.ShowCrafting ();
		GameController.instance.hud.crafting.ShowWeapons ();
	}
}
