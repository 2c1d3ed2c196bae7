/*
 * Craft slot that shows its recipe and slot index in the workbench panel instead of the base
 * crafting view.
 */
using UnityEngine;

public class UI_WorkbenchCraftSlot : UI_CraftSlot {

	public override void ShowInfo(){
		gameObject.SetActive (true);
		GameController.instance.sound.PlayClick ();
		selected.gameObject.SetActive(true);
		GameController.instance.hud.workbench.ShowCraft (recipe, slotIndex);
	}

}
