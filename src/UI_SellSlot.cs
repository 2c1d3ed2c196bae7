/*
 * Pointer handlers for the sell drop area, setting shared inventory hover state while the pointer
 * is over it.
 */
using UnityEngine;

public class UI_SellSlot : MonoBehaviour {

	/// <summary>
	/// Clears the storage, equipment and combine hover indexes so only the selling flag is set
	/// while the pointer is here.
	/// </summary>
	public void Enter(){
		GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
		GameController.instance.hud.inventory.selling = true;
	}
	
	public void Exit(){
		GameController.instance.hud.inventory.selling = false;
	}
	
	public void Down(){
	}
	
	/// <summary>
	/// On release the selling flag, the selection and every hover index are reset to -1.
	/// </summary>
	public void Up(){
		GameController.instance.hud.inventory.selling = false;
		GameController.instance.hud.inventory.selectedSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
	}
}
