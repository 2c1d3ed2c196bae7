/*
 * Split drop area that marks itself in the shared hover index with the value -999.
 */
using UnityEngine;

public class UI_Split : MonoBehaviour {

	public virtual void Enter(){
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -999;
	}
	
	public virtual void Exit(){
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
	}

}
