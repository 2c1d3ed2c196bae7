/*
 * Trash drop area that marks itself in the shared hover index with the value -99.
 */
using UnityEngine;

public class UI_Trash : MonoBehaviour {

	public virtual void Enter(){
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -99;
	}
	
	public virtual void Exit(){
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
	}

}
