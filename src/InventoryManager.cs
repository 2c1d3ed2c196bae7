/*
 * Keeps a fixed grid of 25 inventory slots as a list of InventoryItem objects paired by index with
 * UI slot objects, and mirrors the first 5 on a hotkey bar. It adds, stacks, splits, removes,
 * sells, drops and discards items, and moves them between the grid, a storage panel, equipment
 * slots and a combine panel. Awake builds the list and the UI arrays, so every index-based method
 * depends on setup having run first. Drag-and-drop works through the public hoveringOver* indices:
 * the Move*, IsTrashing*, SellItem and AddToCombine methods read them to choose the target. The
 * equipped weapon is tracked by grid index and is unequipped whenever that slot is cleared or its
 * item leaves the hotkey range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryManager : MonoBehaviour
{
	/// <summary>
	/// The grid's UI slots are parented here, and Opened reads this container's active state.
	/// </summary>
	public Transform inventoryContainerList;
	/// <summary>
	/// The hotkey bar buttons are parented here, one for each of the first hotkeySlots grid
	/// indices.
	/// </summary>
	public Transform inventoryBarContainerList;

	public GameObject InventorySlotPrefab;
	public GameObject InventoryHotKeyButtonPrefab;
	public GameObject DraggingItemImagePrefab;


	/// <summary>
	/// Created by SetupDraggingSlot under this object's parent and left disabled at start.
	/// </summary>
	public Image draggingItemImage;
	public Transform draggingItemImageTransform;
	

	/// <summary>
	/// A value of -1 means the pointer is over no grid slot. The IsTrashing* methods treat -99 as a
	/// drop on a discard target.
	/// </summary>
	public int hoveringOverSlotIndex = -1;
	public int hoveringOverStorageSlotIndex = -1;
	public int hoveringOverEquipementSlotIndex = -1;
	public int hoveringOverCombineSlotIndex = -1;

	/// <summary>
	/// Set only by hotkey taps in DownSlot. DropSlotItem reads it to choose the stack to drop.
	/// </summary>
	public int selectedSlotIndex = -1;


	/// <summary>
	/// AddToInventory compares items against this reference and adds gems to a counter instead of
	/// to a slot.
	/// </summary>
	public ItemAsset GEM;


	/// <summary>
	/// SellItem requires this flag, while MoveItemToStorage and MoveItemToEquip refuse to run when
	/// it is set. DownSlot and Close reset it.
	/// </summary>
	public bool selling = false;


	private UI_InventorySlot[] inventorySlot;
	private UI_InventorySlot[] inventoryBarSlot;
	[SerializeField] private UI_EquipementSlot[] equipmentSlot;


	/// <summary>
	/// InventoryItem is a class, because list entries are changed in place, so this field aliases
	/// the list entry itself and reflects later changes to that slot.
	/// </summary>
	private InventoryItem equippedWeaponItem                         = null;
	private ItemAsset    equippedWeaponActualItem                    = null;
	/// <summary>
	/// Grid index of the equipped weapon. -1 means none, and Load and UnequipWeaponSlot set it to
	/// -1.
	/// </summary>
	private int          equippedWeaponSlot;


	/// <summary>
	/// These two values fix the array sizes. Hotkey button i and grid slot i share index i when i
	/// &lt; 5.
	/// </summary>
	private int maxSlots     = 25;
	private int hotkeySlots  =  5;

	/// <summary>
	/// Flips between a slot index and -1 when the same hotkey is tapped twice.
	/// </summary>
	private int lastSelectedSlot = -1;

	/// <summary>
	/// Grid slot last highlighted by SelectSlot, which the SplitStack* methods use as the source
	/// stack. ClearSlot resets it no matter which slot it clears.
	/// </summary>
	private int highlightedSlot = -1;

	/// <summary>
	/// While this is false, SelectSlot plays no click, so selections made before Start stay silent.
	/// </summary>
	private bool started = false;
	private bool lastPlaceable = false;


	
	/// <summary>
	/// Holds maxSlots entries created once in SetupInventorySlots and afterwards only changed in
	/// place, so index i always matches inventorySlot[i]. An empty entry has a null asset, assetId
	/// -1 and quantity 0.
	/// </summary>
	private List<InventoryItem> inventory = new List<InventoryItem>();


	/// <summary>
	/// Setup runs in Awake so the list and UI arrays exist before any Start method can call Load or
	/// AddToInventory.
	/// </summary>
	void Awake()
	{
		SetupInventorySlots();
		SetupDraggingSlot();
	}
	
	void Start()
	{
		started = true;
	}


	public string SavePath
	{
		get
		{
			// The player slot number is part of the key, so each player slot keeps its own saved
			// inventory.
			return Definitions.m_CharacterSavePath + "&tag=inventory_pSlot" + GameController.instance.playerSlot;
		}
	}


	public void Save()
	{
		// Nothing is written until the character has been initialised.
		if(GameController.instance.charInited)
		{
			ES2.Save(inventory, SavePath);

			for(int i=0; i<equipmentSlot.Length; i++)
			{
				equipmentSlot[i].Save();
			}
		}
	}


	public void Delete()
	{
		ES2.Delete(SavePath);

		for(int i=0; i<equipmentSlot.Length; i++)
		{
			// Removes one equipment key per index, built as equipSlot_<i>_pSlot<playerSlot> under
			// the character save path.
			ES2.Delete(Definitions.m_CharacterSavePath + "&tag=equipSlot_" + i + "_pSlot" + GameController.instance.playerSlot);
		}

		// Clear goes through ClearSlot, so the in-memory slots also drop the weapon record and
		// unsummon pets.
		Clear();
	}


	public void LoadEquipment() // Called when Player instance is initialised 
	{
		for(int i=0; i<equipmentSlot.Length; i++)
		{
			equipmentSlot[i].Load();
		}

		// A null call forces an update - two weapons equipped cant happen
		GameController.instance.player.EquipItem(ItemType.Weapon, null, 0);
	}


	public void Load()
	{
		// With no save under the key, every slot is emptied instead.
		if(ES2.Exists(SavePath))
		{
			List<InventoryItem> newItems = ES2.LoadList<InventoryItem>(SavePath);

			// Saved entries are copied by position into the existing slot objects, so the saved
			// list must hold no more than maxSlots entries.
			for(int i=0; i<newItems.Count; i++)
			{
				// Ids -1 and 0 both count as empty. The asset is looked up again from itemList by
				// id instead of being taken from the loaded entry.
				if(newItems[i].assetId != -1 && newItems[i].assetId != 0)
				{
					inventory[i].assetId = newItems[i].assetId;
					inventory[i].asset   = GameController.instance.itemList.Item(inventory[i].assetId);
					inventory[i].quantity= newItems[i].quantity;
					inventorySlot[i].UpdateSlot(inventory[i].asset.sprite, inventory[i].quantity);
				}
				else
				{
					inventory[i].assetId = -1;
					inventory[i].quantity = 0;
					inventory[i].asset = null;
					inventorySlot[i].UpdateSlot(null, 0);
				}
			}
		}
		else
		{
			for(int i=0; i<inventory.Count; i++)
			{
				inventory[i].assetId = -1;
				inventory[i].quantity = 0;
				inventory[i].asset = null;
				inventorySlot[i].UpdateSlot(null , 0);
			}
		}

		// No slot counts as equipped after a load; LoadEquipment handles equipment separately.
		DeselectAll(true);
		equippedWeaponSlot = -1;
	}


	/// <summary>
	/// For i &lt; 5 a hotkey button with the same slotIndex is also created, so bar button 2 and
	/// grid slot 2 show the same entry.
	/// </summary>
	private void SetupInventorySlots()
	{
		inventorySlot    = new UI_InventorySlot[maxSlots];
		inventoryBarSlot = new UI_InventorySlot[hotkeySlots];


		for(int i=0; i<maxSlots; i++)
		{
			GameObject slotObject      = Instantiate(InventorySlotPrefab) as GameObject;
			slotObject.transform.SetParent(inventoryContainerList, false);
			slotObject.name            = "Slot_" + i;
			inventorySlot[i]           = slotObject.GetComponent<UI_InventorySlot>();
			inventorySlot[i].isHotKey  = false;
			inventorySlot[i].slotIndex = i;
			
			// One data entry is added for each UI slot, which creates the index alignment the
			// other methods depend on.
			inventory.Add(new InventoryItem());

			if(i < hotkeySlots)
			{
				GameObject barButtonObj      = Instantiate(InventoryHotKeyButtonPrefab) as GameObject;
				barButtonObj.transform.SetParent(inventoryBarContainerList, false);
				inventoryBarSlot[i]          = barButtonObj.GetComponent<UI_InventorySlot>();
				inventoryBarSlot[i].isHotKey = true;
				inventoryBarSlot[i].slotIndex= i;
				barButtonObj.name            = "Slot_" + i;
			}
		}
	}


	public void Close()
	{
		// Hover, selection and sell state go back to -1 and false. lastSelectedSlot and the hotkey
		// highlights keep their values.
		selectedSlotIndex           = -1;
		hoveringOverStorageSlotIndex= -1;
		hoveringOverEquipementSlotIndex= -1;
		hoveringOverCombineSlotIndex= -1;
		hoveringOverSlotIndex       = -1;
		highlightedSlot             = -1;
		selling 					= false;
	}
	

	private void SetupDraggingSlot()
	{
		GameObject dragItemObject = Instantiate(DraggingItemImagePrefab) as GameObject;
		// The drag image is parented beside this object rather than inside the slot containers.
		dragItemObject.transform.SetParent(this.transform.parent, false);
		draggingItemImage           = dragItemObject.GetComponent<Image>();
		draggingItemImageTransform  = dragItemObject.transform;
		draggingItemImage.enabled   = false;
	}


	/// <summary>
	/// Returns false for a null item or when no slot fits, and nothing is added in that case. A gem
	/// returns true without using a slot.
	/// </summary>
	public bool AddToInventory(ItemAsset item, int quantity, bool silent = false)
	{
		if(item == null) 
		{
			return false;
		}
		else if(item == GEM)
		{
			GameController.instance.goods.AddGem(quantity);
			GameController.instance.sound.PlaySfx(Sfx.gem);
			return true;
		}
		
		// The quantity is never split across stacks. With 8 of 10 in a stack, adding 3 goes whole
		// to an empty slot. An empty slot receives the full quantity whatever the stackSize.
		int slot = GetSameOrEmptySlot(item, quantity);
		
		if(slot != -1)
		{
			inventory[slot].assetId   = item.id;
			inventory[slot].asset     = item;
			// The += works for both cases: an empty slot holds 0, so it ends up with the amount
			// added, and an existing stack grows by it.
			inventory[slot].quantity += quantity;
			
			inventorySlot[slot].UpdateSlot(item.sprite, inventory[slot].quantity);



			if(!silent)
			{
				GameController.instance.hud.message.Show(GameController.instance.lang.Translate("Looted").Replace("%s", item.Title), false);
			}


			// Character cards unlock and announce themselves even when silent is true.
			if(item.type == ItemType.characterCard)
			{
				GameController.instance.hud.characterCreate.UnlockCharacter(item.character);
				GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kUnlockedCharacter).Replace("%s", item.Title), false);
				GameController.instance.sound.PlaySfx(Sfx.bossEnd);
			}


			return true;
		}
		
		return false;
	}


	/// <summary>
	/// Subtracts the quantities of all items in every slot, whatever their id. With max 10 and
	/// stacks of 4 and 7: 10-4=6, then 6-7=-1, so it returns false. A total equal to max returns
	/// true.
	/// </summary>
	public bool ItemCountUnder(int max)
	{
		for(int i=0; i<maxSlots; i++)
		{
			max -= inventory[i].quantity;

			if(max < 0)
			{
				return false;
			}
		}

		return true;
	}


	/// <summary>
	/// Counts empty slots and returns true as soon as req is reached. A req of 0 or less returns
	/// true on the first slot.
	/// </summary>
	public bool EmptySlotsOver(int req)
	{
		for(int i=0; i<maxSlots; i++)
		{
			if(inventory[i].asset == null)
			{
				req--;
			}

			if(req <= 0)
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// The id and asset are copied from highlightedSlot, which every caller passes as fromSlot.
	/// Then size units move from the source to the target.
	/// </summary>
	private void SplitStack(int fromSlot, int toSlot, int size)
	{
		inventory[toSlot].assetId   = inventory[highlightedSlot].assetId;
		inventory[toSlot].asset     = inventory[highlightedSlot].asset;
		inventory[toSlot].quantity  = size;
		inventorySlot[toSlot].UpdateSlot(inventory[toSlot].Sprite, inventory[toSlot].quantity);
		inventory[fromSlot].quantity -= size;
		inventorySlot[fromSlot].UpdateSlot(inventory[fromSlot].Sprite, inventory[fromSlot].quantity);
	}


	/// <summary>
	/// The click plays before any check. The source must hold more than the amount moved, so a
	/// stack of 1 is left unchanged with no message.
	/// </summary>
	public void SplitStackOne()
	{
		GameController.instance.sound.PlayClick();

		int newIndex = GetEmptySlot();
		
		if(highlightedSlot == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kSelectToSplit);
			
			return;
		}
		else if(newIndex == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
			
			return;
		}
		else if(inventory[highlightedSlot].quantity > 1)
		{
			SplitStack(highlightedSlot, newIndex, 1);
		}
	}
	

	/// <summary>
	/// Same rule with 10: a stack of 10 does not split, while a stack of 11 becomes 1 and 10.
	/// </summary>
	public void SplitStackTen()
	{
		GameController.instance.sound.PlayClick();

		int newIndex = GetEmptySlot();
		
		if(highlightedSlot == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kSelectToSplit);
			
			return;
		}
		else if(newIndex == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
			
			return;
		}
		else if(inventory[highlightedSlot].quantity > 10)
		{
			SplitStack(highlightedSlot, newIndex, 10);
		}
	}
	

	/// <summary>
	/// Same rule with 100: a stack of at least 101 is needed.
	/// </summary>
	public void SplitStackHundred()
	{
		GameController.instance.sound.PlayClick();

		int newIndex = GetEmptySlot();
		
		if(highlightedSlot == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kSelectToSplit);
			
			return;
		}
		else if(newIndex == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
			
			return;
		}
		else if(inventory[highlightedSlot].quantity > 100)
		{
			SplitStack(highlightedSlot, newIndex, 100);
		}
	}


	/// <summary>
	/// Returns the lowest index whose asset is null, or -1 when all slots hold items.
	/// </summary>
	private int GetEmptySlot()
	{
		for(int i=0; i<maxSlots; i++)
		{
			if(inventory[i].asset == null)
			{
				return i;
			}
		}
		
		return -1;
	}


	/// <summary>
	/// Returns the first stack of the same item, matched by reference or by id, that can take qty
	/// more; otherwise the first empty slot; otherwise -1. With slot 0 empty and slot 4 holding 5
	/// of a stackSize 20 item, it returns 4. Non-stackable items always get an empty slot. item
	/// must not be null.
	/// </summary>
	public int GetSameOrEmptySlot(ItemAsset item, int qty = 1)
	{
		int empty = -1;

		for(int i=0; i<maxSlots; i++)
		{
			if(inventory[i].asset == item || (inventory[i].asset != null && inventory[i].assetId == item.id))
			{
				if(item.stackable && inventory[i].quantity + qty <= item.stackSize)
				{
					return i;
				}
			}

			if(inventory[i].asset == null && empty == -1)
			{
				empty = i;
			}
		}
		
		return empty;
	}


	/// <summary>
	/// Sums quantities over all stacks with this id. A quantity of 0 or less always returns true.
	/// </summary>
	public bool HaveItems(int id, int quantity)
	{
		int total = 0;

		for(int i=0; i<maxSlots; i++)
		{
			if(inventory[i].assetId == id)
			{
				total += inventory[i].quantity;
			}
		}

		if(total >= quantity)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// Walks from the last slot to the first, emptying whole stacks until one stack covers what
	/// remains. With 5 in slot 2 and 3 in slot 7, removing 6 empties slot 7 and leaves 2 in slot 2,
	/// so it returns true. If the total is short, every stack of that id is emptied and it returns
	/// false.
	/// </summary>
	public bool RemoveItems(int id, int quantity)
	{
		int remaining = quantity;
		bool hasItemsStill = false;

		for(int i=maxSlots-1; i>=0; i--)
		{
			if(inventory[i].assetId == id)
			{
				if(inventory[i].quantity >= remaining) // Used enough to finish
				{
					if(RemoveItemsFromSlot(i, remaining))
					{
						hasItemsStill = true;
					}
					
					// When this slot is left empty (a used non-stackable item always leaves it so),
					// the other slots are searched for more.
					if(!hasItemsStill)
					{
						hasItemsStill = HaveItems(id, 1);
					}

					break;
				}

				// remaining is reduced before the slot is emptied, because the emptying resets its
				// quantity to 0.
				remaining -= inventory[i].quantity;
				RemoveItemsFromSlot(i, inventory[i].quantity);
			}
		}

		return hasItemsStill;
	}


	/// <summary>
	/// Unlike HaveItems, this needs a single stack holding at least qty, and returns the first such
	/// index or -1.
	/// </summary>
	public int SlotIndexWithItemQuantity(int id, int qty)
	{
		for(int i=0; i<inventory.Count; i++)
		{
			if(inventory[i].assetId == id && inventory[i].quantity >= qty)
			{
				return i;
			}
		}

		return -1;
	}


	// Returns enough to remain, so pass unused
	public bool RemoveItemsFromSlot(int slotIndex, int qty)
	{
		// Going to 0 or below, for example removing 5 from 3, clears the slot through ClearSlot,
		// which also unequips a weapon and unsummons a pet there.
		inventory[slotIndex].quantity -= qty;
		inventorySlot[slotIndex].UpdateSlot(null, inventory[slotIndex].quantity);
		
		if(inventory[slotIndex].quantity <= 0)
		{
			ClearSlot(slotIndex);
			return false;
		}

		return true;
	}


	public bool Opened
	{
		get
		{
			// activeInHierarchy is true only when the container and all of its parents are active.
			return inventoryContainerList.gameObject.activeInHierarchy;
		}
	}


	/// <summary>
	/// The index is not checked against the slot count.
	/// </summary>
	public ItemAsset GetItemAtSlot(int slot)
	{
		if(inventory[slot].asset != null)
		{
			return inventory[slot].asset;
		}

		return null;
	}
	

	public void UseEquipped()
	{
		// The sound is read through the equippedWeaponItem alias, so a weapon must be equipped.
		// Using the last one clears the slot and unequips it.
		GameController.instance.sound.PlaySfx(equippedWeaponItem.asset.usedSound);
		
		// Do not pass asset, just remove 1 of this item
		RemoveItemsFromSlot(equippedWeaponSlot, 1);
	}


	public bool DropSlotItem()
	{
		// Requires a hotkey-selected slot that holds a discardable item. The whole stack is
		// dropped.
		if(selectedSlotIndex >= 0 && selectedSlotIndex < inventory.Count && inventory[selectedSlotIndex].asset != null && inventory[selectedSlotIndex].asset.discardable)
		{
			// The sign of broadness follows which way the player faces: -270 when Left is true,
			// 270 otherwise.
			int broadness = GameController.instance.player.Left ? -270 : 270;

			GameController.instance.dropManager.DropItem(
				GameController.instance.player.Position, // Pos
				broadness,  // Broadness
				250, // Strength
				inventory[selectedSlotIndex].asset,
				inventory[selectedSlotIndex].quantity);

			ClearSlot(selectedSlotIndex, true);

			Save();

			return true;
		}
		else
		{
			GameController.instance.hud.message.Show(Definitions.kCantDropText);
			
			return false;
		}
	}


	public bool UseSlot(int slotIndex)
	{
		// Passes whatever the slot holds to the player as the weapon, null included, and returns
		// false.
		GameController.instance.player.EquipItem(ItemType.Weapon, inventory[slotIndex].asset, slotIndex);

		return false;
	}


	public bool DownSlot(int slotIndex, bool isHotKey)
	{
		// Touching an empty slot changes nothing and returns false.
		if(inventory[slotIndex].asset != null)
		{
			selling = false; // Always cancel sell on touch
			hoveringOverStorageSlotIndex = -1;

			// A hotkey tap selects the slot, and SelectSlot then equips it. A grid tap shows item
			// info and highlights the slot for splitting.
			if(isHotKey)
			{
				DeselectAll(true);
				
				if(lastSelectedSlot == slotIndex)
				{
					lastSelectedSlot = -1;
				}
				else
				{
					lastSelectedSlot = slotIndex;
				}
				
				selectedSlotIndex = slotIndex;
				
				SelectSlot(slotIndex, true);
			}
			else
			{
				GameController.instance.hud.storage.DeselectAll();
				GameController.instance.hud.itemInfo.Show(inventory[slotIndex].asset);
				DeselectAll(false);
				SelectSlot(slotIndex, false);

				if(GameController.instance.hud.sellScreen.Active)
				{
					// Card selling...
					GameController.instance.hud.sellScreen.SetPrice(inventory[slotIndex].asset.sellPrice * inventory[slotIndex].quantity);
				}
			}

			return true;
		}
		
		return false;
	}
	

	public void ShowItemInfo(int slotIndex, bool equipment, bool storage)
	{
		// Equipment takes precedence over storage. With both flags false, nothing happens.
		if(equipment)
		{
			GameController.instance.hud.itemInfo.Show(equipmentSlot[slotIndex].ItemAsset);
		}
		else if(storage)
		{
			DeselectAll(true);
			GameController.instance.hud.itemInfo.Show(GameController.instance.hud.storage.Items(slotIndex).asset);
			GameController.instance.hud.storage.SelectSlot(slotIndex, true);
		}
	}


	public void UpdateHotKey(int slotIndex)
	{
		// This is the only method here that redraws a bar button's sprite and count. The other
		// methods here update only inventorySlot.
		inventoryBarSlot[slotIndex].UpdateSlot(inventory[slotIndex].Sprite, inventory[slotIndex].quantity);
	}
	

	public bool Placeable
	{
		get
		{
			return lastPlaceable;
		}
	}
	

	public bool PlaceSlot(int slotIndex, Vector3 target, bool canPlace = false)
	{
		return true;
	}


	public bool IsTrashingItem(int slotIndex)
	{
		// Clears the slot and plays the coin sound. The return value tells the caller whether the
		// drop was handled.
		if(hoveringOverSlotIndex == -99)
		{
			ClearSlot(slotIndex, false);
			GameController.instance.sound.PlaySfx(Sfx.coin);
			
			return true;
		}
			
		return false;
	}


	public bool IsTrashingItemFromEquip(int slotIndex)
	{
		if(hoveringOverSlotIndex == -99)
		{
			// Empties the equipment slot and tells the player that its slot type now holds
			// nothing.
			UnequipEquipmentSlot(slotIndex);
		
			return true;
		}
		
		return false;
	}


	public bool IsTrashingItemFromStorage(int slotIndex)
	{
		if(hoveringOverSlotIndex == -99)
		{
			// The storage slot is cleared and then redrawn.
			GameController.instance.hud.storage.ClearSlot(slotIndex);
			GameController.instance.hud.storage.UpdateSlot(slotIndex);
			GameController.instance.sound.PlaySfx(Sfx.coin);
			
			return true;
		}
		
		return false;
	}


	public void UpdateInventory(int slotIndex)
	{
		inventorySlot[slotIndex].UpdateSlot(inventory[slotIndex].Sprite, inventory[slotIndex].quantity);
	}


	public void Clear()
	{
		// Clears through ClearSlot so the weapon record and pets are handled as well, not only the
		// data.
		for(int i=0; i<inventory.Count; i++)
		{
			ClearSlot(i, false);
		}
	}


	public void ClearEquipped()
	{
		// Empties the equipment slots without telling the player, unlike UnequipEquipmentSlot.
		for(int i=0; i<equipmentSlot.Length; i++)
		{
			equipmentSlot[i].ClearSlot();
		}
	}


	private void ClearSlot(int slot, bool discarding=false)
	{
		// The order matters: the pet check below reads the asset and id, so both must run before
		// the fields are reset.
		if(equippedWeaponSlot == slot)
		{
			UnequipWeaponSlot(slot);
		}
		
		DeselectSlot(slot);
		
		if(lastSelectedSlot == slot)
		{
			lastSelectedSlot = -1;
		}

		if(inventory[slot].asset != null && inventory[slot].asset.Pet && GameController.instance.player != null)
		{
			GameController.instance.player.UnsummonPet(inventory[slot].assetId);
		}

		// Reset whichever slot is cleared, so any clear cancels the current split source.
		highlightedSlot = -1;

		inventory[slot].asset     = null;
		inventory[slot].assetId   = -1;
		inventory[slot].quantity  = 0;
		inventorySlot[slot].UpdateSlot(null, 0);
	}


	private void SelectSlot(int slotIndex, bool hotKey, bool sound=true)
	{
		// Empty slots cannot be selected, and MoveItemToInventory relies on this early return when
		// it reselects a slot.
		if(inventory[slotIndex].asset == null) // Disable selection of empty items
		{
			return;
		}

		if(started && sound)
		{
			GameController.instance.sound.PlayClick();
		}

		// On the hotkey path, whatever the slot holds is recorded as the weapon and passed to the
		// player through UseSlot. On the grid path, the slot becomes the split source.
		if(hotKey)
		{
			if(slotIndex < hotkeySlots)
			{
				inventoryBarSlot[slotIndex].Select(true);

				// Weapon takes priority
				EquipWeaponItem(slotIndex);
				UseSlot(slotIndex);
			}
		}
		else
		{
			if(slotIndex < maxSlots)
			{
				inventorySlot[slotIndex].Select(true);
				highlightedSlot = slotIndex;
			}
		}
	}


	private void DeselectSlot(int slotIndex)
	{
		// Removes the highlight from both the bar button, when the index is below 5, and the grid
		// slot.
		if(slotIndex < hotkeySlots)
		{
			inventoryBarSlot[slotIndex].Select(false);
		}
		
		inventorySlot[slotIndex].Select(false);
	}


	private void DeselectAll(bool hotKey)
	{
		// Each call clears only one set: the bar buttons or the grid.
		if(hotKey)
		{
			for(int i=0; i<inventoryBarSlot.Length; i++)
			{
				inventoryBarSlot[i].Select(false);
			}
		}
		else
		{
			for(int i=0; i<inventorySlot.Length; i++)
			{
				inventorySlot[i].Select(false);
			}
		}
	}


	private void UnequipEquipmentSlot(int slotIndex)
	{
		// slotType is read after ClearSlot and is used to tell the player that the slot is empty.
		equipmentSlot[slotIndex].ClearSlot();
		GameController.instance.sound.PlaySfx(Sfx.coin);

		GameController.instance.player.EquipItem(equipmentSlot[slotIndex].slotType, null, slotIndex);
	}


	private void UnequipWeaponSlot(int slotIndex)
	{
		// The player is told only when an item was recorded and a player exists, because ClearSlot
		// also runs from Clear and Delete.
		if(equippedWeaponSlot == slotIndex)
		{
			if(equippedWeaponActualItem != null && GameController.instance.player != null)
			{
				GameController.instance.player.EquipItem(ItemType.Weapon, null, slotIndex);
			}

			equippedWeaponSlot   = -1;
			equippedWeaponItem   = null;
			equippedWeaponActualItem = null;
		}
	}


	private void EquipWeaponItem(int slotIndex)
	{
		// Only records the slot, the list entry and its asset. SelectSlot pairs this with UseSlot
		// to equip on the player.
		equippedWeaponSlot = slotIndex;
		equippedWeaponItem = inventory[equippedWeaponSlot];
		equippedWeaponActualItem = inventory[slotIndex].asset;
	}


	public bool MoveItemFrom(int fromIndex)
	{
		// Dragging between two grid slots. When the stacks match, are stackable and the sum fits,
		// they merge; otherwise all three fields swap, and an empty target leaves the source
		// empty. Target 7/10 plus 3 gives 10 and clears the source, while plus 4 swaps the two.
		if(hoveringOverSlotIndex != -1 && fromIndex != hoveringOverSlotIndex && inventory[fromIndex].asset != null)
		{
			int          thisAssetId  = inventory[hoveringOverSlotIndex].assetId;
			ItemAsset    thisAsset    = inventory[hoveringOverSlotIndex].asset;
			int          thisQuantity = inventory[hoveringOverSlotIndex].quantity;
			
			// The order of the && checks matters: the target's asset is read only after its id has
			// matched the non-empty source.
			if(thisAssetId == inventory[fromIndex].assetId && inventory[hoveringOverSlotIndex].asset.stackable && thisQuantity + inventory[fromIndex].quantity <= thisAsset.stackSize)
			{
				inventory[hoveringOverSlotIndex].quantity += inventory[fromIndex].quantity;
				
				UpdateInventory(hoveringOverSlotIndex);
				ClearSlot(fromIndex);

			}
			else
			{
				inventory[hoveringOverSlotIndex].assetId  = inventory[fromIndex].assetId;
				inventory[hoveringOverSlotIndex].quantity = inventory[fromIndex].quantity;
				inventory[hoveringOverSlotIndex].asset    = inventory[fromIndex].asset;
				
				inventory[fromIndex].assetId  = thisAssetId;
				inventory[fromIndex].quantity = thisQuantity;
				inventory[fromIndex].asset    = thisAsset;
				
				inventorySlot[hoveringOverSlotIndex].UpdateSlot(inventory[hoveringOverSlotIndex].Sprite, inventory[hoveringOverSlotIndex].quantity);
				inventorySlot[fromIndex].UpdateSlot(inventory[fromIndex].Sprite, inventory[fromIndex].quantity);
			}

			
			bool playSound = true;
			
			// An equipped weapon moved to a hotkey index is re-equipped there. Moved elsewhere, it
			// is unequipped. An item dropped on the equipped slot is equipped in its place. When
			// re-equipped, playSound turns false so the click sound plays only once.
			if(fromIndex == equippedWeaponSlot || hoveringOverSlotIndex == equippedWeaponSlot)
			{
				if(hoveringOverSlotIndex < hotkeySlots)
				{
					SelectSlot(hoveringOverSlotIndex, true, playSound);
					playSound = false;
				}
				else
				{
					UnequipWeaponSlot(fromIndex);
				}
			}
			
			// The target is highlighted only while the inventory is open.
			DeselectSlot(fromIndex);
			
			if(Opened)
			{
				SelectSlot(hoveringOverSlotIndex, false, playSound);
			}
			
			return true;
		}
		
		return false;
	}


	public bool MoveItemToStorage(int fromIndex)
	{
		// A storage stack of the same item merges, limited by the dragged asset's stackSize;
		// otherwise the two swap. A pet is unsummoned when it moves into storage.
		if(hoveringOverStorageSlotIndex != -1 && !selling && inventory[fromIndex].asset != null)
		{
			int          thisAssetId  = GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).assetId;
			int          thisQuantity = GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).quantity;
			ItemAsset    thisAsset    = GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).asset;

			if(thisAssetId == inventory[fromIndex].assetId && thisAsset.stackable && thisQuantity + inventory[fromIndex].quantity <= inventory[fromIndex].asset.stackSize)
			{
				GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).quantity += inventory[fromIndex].quantity;
				GameController.instance.hud.storage.UpdateSlot(hoveringOverStorageSlotIndex);
				ClearSlot(fromIndex);
			}
			else
			{
				GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).assetId   = inventory[fromIndex].assetId;
				GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).quantity  = inventory[fromIndex].quantity;
				GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).asset     = inventory[fromIndex].asset;

				if(inventory[fromIndex].asset.Pet)
				{
					GameController.instance.player.UnsummonPet(inventory[fromIndex].assetId);
				}

				inventory[fromIndex].assetId  = thisAssetId;
				inventory[fromIndex].quantity = thisQuantity;
				inventory[fromIndex].asset    = thisAsset;
				
				GameController.instance.hud.storage.UpdateSlot(hoveringOverStorageSlotIndex);
				// The returned item's sprite is looked up by id through itemList.
				inventorySlot[fromIndex].UpdateSlot(GameController.instance.itemList.Sprite(inventory[fromIndex].assetId), inventory[fromIndex].quantity);
			}

			// The weapon is unequipped in both branches when its slot was the source.
			if(fromIndex == equippedWeaponSlot)
			{
				UnequipWeaponSlot(fromIndex);
			}
			
			DeselectSlot(fromIndex);
			
			GameController.instance.sound.PlayClick();
			
			return true;
		}
		
		return false;
	}
	
	
	public bool MoveItemToInventory(int fromIndex)
	{
		// When the stacks match and the sum fits, they merge; otherwise storage and grid swap. An
		// empty target has id -1 and does not match, so its null asset is never read.
		if(hoveringOverSlotIndex != -1 && GameController.instance.hud.storage.Items(fromIndex).asset != null)
		{
			int          thisAssetId  = GameController.instance.hud.storage.Items(fromIndex).assetId;
			int          thisQuantity = GameController.instance.hud.storage.Items(fromIndex).quantity;
			ItemAsset    thisAsset    = GameController.instance.hud.storage.Items(fromIndex).asset;
			
			if(thisAssetId == inventory[hoveringOverSlotIndex].assetId && thisAsset.stackable && thisQuantity + inventory[hoveringOverSlotIndex].quantity <= inventory[hoveringOverSlotIndex].asset.stackSize)
			{
				inventory[hoveringOverSlotIndex].quantity += GameController.instance.hud.storage.Items(fromIndex).quantity;
				UpdateInventory(hoveringOverSlotIndex);
				GameController.instance.hud.storage.ClearSlot(fromIndex);
				GameController.instance.hud.storage.UpdateSlot(fromIndex);
			}
			else
			{
				GameController.instance.hud.storage.Items(fromIndex).assetId   = inventory[hoveringOverSlotIndex].assetId;
				GameController.instance.hud.storage.Items(fromIndex).quantity  = inventory[hoveringOverSlotIndex].quantity;
				GameController.instance.hud.storage.Items(fromIndex).asset     = inventory[hoveringOverSlotIndex].asset;
				
				inventory[hoveringOverSlotIndex].assetId  = thisAssetId;
				inventory[hoveringOverSlotIndex].quantity = thisQuantity;
				inventory[hoveringOverSlotIndex].asset    = thisAsset;
				
				GameController.instance.hud.storage.UpdateSlot(fromIndex);
				inventorySlot[hoveringOverSlotIndex].UpdateSlot(GameController.instance.itemList.Sprite(inventory[hoveringOverSlotIndex].assetId), inventory[hoveringOverSlotIndex].quantity);
			}

			// A drop on the equipped slot reselects it through the hotkey path, so the new item
			// becomes the weapon. A slot left empty is skipped by SelectSlot.
			if(hoveringOverSlotIndex == equippedWeaponSlot)
			{
				SelectSlot(hoveringOverSlotIndex, true);
			}
			
			return true;
		}
		
		return false;
	}
	
	
	public bool MoveItemFromStoreToStore(int fromIndex)
	{
		// Storage-to-storage moves always swap and never merge.
		if(hoveringOverStorageSlotIndex != -1 && GameController.instance.hud.storage.Items(fromIndex).asset != null)
		{
			int          thisAssetId  = GameController.instance.hud.storage.Items(fromIndex).assetId;
			int          thisQuantity = GameController.instance.hud.storage.Items(fromIndex).quantity;
			ItemAsset    thisAsset    = GameController.instance.hud.storage.Items(fromIndex).asset;
			
			GameController.instance.hud.storage.Items(fromIndex).assetId   = GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).assetId;
			GameController.instance.hud.storage.Items(fromIndex).quantity  = GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).quantity;
			GameController.instance.hud.storage.Items(fromIndex).asset     = GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).asset;
			
			GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).assetId  = thisAssetId;
			GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).quantity = thisQuantity;
			GameController.instance.hud.storage.Items(hoveringOverStorageSlotIndex).asset    = thisAsset;
			
			GameController.instance.hud.storage.UpdateSlot(fromIndex);
			GameController.instance.hud.storage.UpdateSlot(hoveringOverStorageSlotIndex);
			
			return true;
		}
		
		return false;
	}
	
	
	public bool MoveItemToEquip(int fromIndex)
	{
		// Equip runs last and only when the other checks pass. Its result decides whether the move
		// happens.
		if( hoveringOverEquipementSlotIndex != -1 && !selling && 
			equipmentSlot[hoveringOverEquipementSlotIndex].Equip(inventory[fromIndex].asset)
		)
		{
			// Changed through the slot's own InventoryItem reference, so the item that was
			// equipped goes back to the grid slot.
			InventoryItem equippedItem = equipmentSlot[hoveringOverEquipementSlotIndex].InventoryItem;
			
			int          thisAssetId  = equippedItem.assetId;
			int          thisQuantity = equippedItem.quantity;
			ItemAsset    thisAsset    = equippedItem.asset;
			
			equippedItem.assetId  = inventory[fromIndex].assetId;
			equippedItem.quantity = inventory[fromIndex].quantity;
			equippedItem.asset    = inventory[fromIndex].asset;
			
			inventory[fromIndex].assetId   = thisAssetId;
			inventory[fromIndex].quantity  = thisQuantity;
			inventory[fromIndex].asset     = thisAsset;
			
			equipmentSlot[hoveringOverEquipementSlotIndex].UpdateSlot(equippedItem.Sprite);
			inventorySlot[fromIndex].UpdateSlot(inventory[fromIndex].Sprite, inventory[fromIndex].quantity);
			
			// The player receives the newly equipped asset under the slot's type.
			GameController.instance.player.EquipItem(equipmentSlot[hoveringOverEquipementSlotIndex].slotType, equippedItem.asset, hoveringOverEquipementSlotIndex);
			
			DeselectSlot(fromIndex);
			
			GameController.instance.sound.PlayClick();
			
			return true;
		}
		
		return false;
	}
	
	
	public bool MoveEquipToInventory(int fromIndex)
	{
		// Allowed when the grid target is empty or holds the same item type. The two swap, and the
		// player is equipped with whatever the equipment slot now holds, null included.
		if(hoveringOverSlotIndex != -1 && equipmentSlot[fromIndex].ItemAsset != null)
		{
			ItemAsset hoverSlotAsset = GetItemAtSlot(hoveringOverSlotIndex);
			InventoryItem dragSlotItem = equipmentSlot[fromIndex].InventoryItem;

			if(hoverSlotAsset == null || hoverSlotAsset == null || hoverSlotAsset.type == dragSlotItem.asset.type)
			{
				int          thisAssetId  = inventory[hoveringOverSlotIndex].assetId;
				int          thisQuantity = inventory[hoveringOverSlotIndex].quantity;
				ItemAsset    thisAsset    = inventory[hoveringOverSlotIndex].asset;
				
				inventory[hoveringOverSlotIndex].assetId  = dragSlotItem.assetId;
				inventory[hoveringOverSlotIndex].quantity = dragSlotItem.quantity;
				inventory[hoveringOverSlotIndex].asset    = dragSlotItem.asset;
				
				dragSlotItem.assetId  = thisAssetId;
				dragSlotItem.quantity = thisQuantity;
				dragSlotItem.asset    = thisAsset;
				
				inventorySlot[hoveringOverSlotIndex].UpdateSlot(inventory[hoveringOverSlotIndex].Sprite, inventory[hoveringOverSlotIndex].quantity);
				equipmentSlot[fromIndex].UpdateSlot(dragSlotItem.Sprite);
				
				GameController.instance.player.EquipItem(equipmentSlot[fromIndex].slotType, dragSlotItem.asset, fromIndex);
				
				GameController.instance.sound.PlayClick();
				
				return true;
			}
		}
		
		return false;
	}


	public bool SellItem(int fromIndex)
	{
		// The payout is sellPrice × quantity in currency, so 12 × 5 gives 60 coins. It stacks by
		// AddToInventory's rules and shows a loot message. The sell sound plays before the room
		// check.
		if(selling && inventory[fromIndex].asset != null)
		{
			if(inventory[fromIndex].asset.sellable)
			{
				GameController.instance.sound.PlaySfx(Sfx.sell);

				int quantity = inventory[fromIndex].asset.sellPrice * inventory[fromIndex].quantity;

				// Not sold when there is no room for the coins.
				if(!AddToInventory(GameController.instance.itemList.currency, quantity))
				{
					GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
					return false;
				}
				ClearSlot(fromIndex, false);

				return true;
			}
			else
			{
				GameController.instance.hud.message.Show(Definitions.kCantSellText);
			}
		}
		
		return false;
	}
	
	
	public bool AddToCombine(int fromIndex)
	{
		// Only the asset, which may be null, is handed to the combine panel. The grid slot itself
		// is left unchanged.
		if(hoveringOverCombineSlotIndex != -1)
		{
			GameController.instance.hud.combine.AddToCombine(hoveringOverCombineSlotIndex, inventory[fromIndex].asset);
			return true;
		}

		return false;
	}
}
