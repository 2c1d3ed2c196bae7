using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the combine panel: a drop target for inventory items that shows the item put in it.
/// </summary>
public class UI_CombineSlot : MonoBehaviour
{
	public Image image;
	public int slotIndex;
	public ItemAsset item;

	void Awake()
	{
		image.enabled = item != null;
	}

	public void Enter()
	{
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = slotIndex;
	}

	public void Exit()
	{
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
	}

	/// <summary>
	/// A null item empties the slot.
	/// </summary>
	public void SetItem(ItemAsset item)
	{
		this.item = item;
		image.sprite = item != null ? item.sprite : null;
		image.enabled = item != null;
	}
}
