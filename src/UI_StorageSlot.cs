using MovementEffects;

/// <summary>
/// A storage cell: hovering marks the storage index, and a drag from it goes to the trash, an
/// inventory slot or another storage slot, else the item slides back.
/// </summary>
public class UI_StorageSlot : UI_InventorySlot
{
	public override void Enter()
	{
		GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = slotIndex;
	}

	public override void Exit()
	{
		GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
	}

	/// <summary>
	/// Empty cells never start a drag.
	/// </summary>
	public override void Down()
	{
		if (GameController.instance.hud.storage.Items(slotIndex).asset != null)
		{
			GameController.instance.sound.PlayClick();
			GameController.instance.hud.inventory.ShowItemInfo(slotIndex, false, true);
			moving = true;
			Timing.RunCoroutine(_Moving());
		}
	}

	/// <summary>
	/// Drop targets in order: trash, inventory, another storage slot. Released on itself the item
	/// just reappears. Every hover index is reset afterwards, as in the inventory slot.
	/// </summary>
	public override void Up()
	{
		InventoryManager inventory = GameController.instance.hud.inventory;

		if (moving)
		{
			moving = false;

			if (inventory.hoveringOverStorageSlotIndex == slotIndex)
			{
				HideDragging();
			}
			else if (inventory.IsTrashingItemFromStorage(slotIndex)
				|| inventory.MoveItemToInventory(slotIndex)
				|| inventory.MoveItemFromStoreToStore(slotIndex))
			{
				GameController.instance.hud.storage.SelectSlot(slotIndex, false);
				HideDragging();
			}
			else
			{
				ReturnToStartingPosition();
			}

			heldTime = 0;
		}

		inventory.selectedSlotIndex = -1;
		inventory.hoveringOverStorageSlotIndex = -1;
		inventory.hoveringOverEquipementSlotIndex = -1;
		inventory.hoveringOverCombineSlotIndex = -1;
		inventory.hoveringOverSlotIndex = -1;
		inventory.selling = false;
	}
}
