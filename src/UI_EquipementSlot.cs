/*
 * Drives one equipment slot in the inventory UI. It loads and saves the slot's item under a key
 * built from the slot's hierarchy position and the player slot, shows the item's sprite, and lets
 * the player drag the item out. Down starts a coroutine that moves a shared dragging image with
 * the mouse while the moving flag is set. Up ends the drag, settles the drop through the inventory
 * HUD, and then clears every hover and selection index that HUD keeps. Load passes the slot's
 * asset to the player each time it runs, including a null asset for an empty slot.
 */
using DG.Tweening;
using MovementEffects;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_EquipementSlot : MonoBehaviour
{

    public Image itemImage;
    public int slotIndex;
    public ItemType slotType;

    Transform myTransform;
    bool moving;
    ItemAsset itemAsset;
    /// <summary>
    /// Guards Init so that Awake and an earlier Load call can both run it without resetting an item
    /// that is already loaded.
    /// </summary>
    bool inited;
    private string savePath;
    InventoryItem item;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (!inited)
        {
            inited = true;
            myTransform = transform;
            // The slot index is the slot's position among its siblings, so reordering slots in the
            // hierarchy changes which save key each slot reads.
            slotIndex = myTransform.GetSiblingIndex();
            itemImage.enabled = false;
            item = new InventoryItem();
        }
    }

    private string SavePath
    {
        // Example: slotIndex 2 with playerSlot 1 gives the character save path followed by
        // &tag=equipSlot_2_pSlot1, which keeps each player slot's equipment separate.
        get { return Definitions.m_CharacterSavePath + "&tag=equipSlot_" + slotIndex.ToString() + "_pSlot" + GameController.instance.playerSlot; }
    }

    public void Load()
    {
        Init();
        if (ES2.Exists(SavePath))
        {
            InventoryItem loadItem = ES2.Load<InventoryItem>(SavePath);

            // Asset ids -1 and 0 both mean an empty slot. ClearSlot writes -1, so a cleared slot
            // loads back as empty.
            if (loadItem.assetId != -1 && loadItem.assetId != 0)
            {
                item.assetId = loadItem.assetId;
                item.quantity = loadItem.quantity;
                item.asset = GameController.instance.itemList.Item(item.assetId);
                itemAsset = item.asset;
                UpdateSlot(item.asset.sprite);
            }
            else 
            {
                ClearSlot();
            }
        }
        else
        {
            ClearSlot();
        }
        // Runs on every path, so the player is also told about an empty slot, with a null asset.
        GameController.instance.player.EquipItem(slotType, itemAsset, slotIndex);
    }

    public void ClearSlot()
    {
        item.assetId = -1;
        item.asset = null;
        item.quantity = 0;
        itemAsset = null;
        // UpdateSlot(null) also hides the image, because item.asset was nulled just above.
        UpdateSlot(null);
    }

    public void Save()
    {
        ES2.Save(item, SavePath);
    }

    public ItemAsset ItemAsset
    {
        get { return itemAsset; }
    }

    public void Enter()
    {
        GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = slotIndex;
    }

    public void Exit()
    {
        GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
    }
    
    public void Up()
    {
        // Only a release that ends a drag started by Down settles a drop. The resets after this
        // block run on every release.
        if (moving)
        {
            moving = false;
            if (GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex == slotIndex)
            {
                // Dropping it on itself, reset it's position
                itemImage.enabled = true;
                HideDragging();
            }
            else if (!EventSystem.current.IsPointerOverGameObject())
            { 
                // Dropped out of inventory
                HideDragging();
            }
            else if (GameController.instance.hud.inventory.IsTrashingItemFromEquip(slotIndex))
            {
                HideDragging();
            }
            else if (!GameController.instance.hud.inventory.MoveEquipToInventory(slotIndex))
            {
                ReturnToStartingPosition();
            }
            else
            {
                HideDragging();
            }

        }

        // Clearing all hover indices and the selling flag keeps a stale index from steering the
        // next drop.
        GameController.instance.hud.inventory.selectedSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
        GameController.instance.hud.inventory.selling = false;
    }

    public InventoryItem InventoryItem
    {
        get { return item; }
    }

    public T Property<T>(ItemProperty property)
    {
        if (itemAsset == null)
        {
            return default(T);
        }
        for (int i = 0; i < itemAsset.ringProperties.Length; i++)
        {
            if (itemAsset.ringProperties[i] == property)
            {
                
            }
        }
        return default(T);
    }

    public void Down()
    {
        // Empty slots can't be dragged.
        if (item.asset != null)
        {
            GameController.instance.sound.PlayClick();
            moving = true;
            Timing.RunCoroutine(_Moving());
            GameController.instance.hud.inventory.ShowItemInfo(slotIndex, true, false);
        }
    }

    IEnumerator<float> _Moving()
    {
        // moving the visual
        GameController.instance.hud.inventory.draggingItemImage.sprite = itemImage.sprite;
        GameController.instance.hud.inventory.draggingItemImageTransform.position = myTransform.position;
        GameController.instance.hud.inventory.draggingItemImage.enabled = true;
        itemImage.enabled = false;
        // With the inventory closed the coroutine stops at once, leaving the drag image shown at
        // the slot until Up or OnDisable hides it.
        if (!GameController.instance.hud.inventory.Opened)
        {
            yield break;
        }
        // Up clears moving, which ends this loop. The loop yields once per frame.
        while (moving)
        {
            var pos = Input.mousePosition;
            // Zeroing z keeps the mouse position on the canvas plane.
            pos.z = 0;
            GameController.instance.hud.inventory.draggingItemImageTransform.position = pos;
            yield return 0f;
        }
    }

    void HideDragging()
    {
        GameController.instance.hud.inventory.draggingItemImage.enabled = false;
        // The slot image reappears only if it still has a sprite, so an emptied slot stays hidden.
        if (itemImage.sprite == null)
        {
            itemImage.enabled = false;
        }
        else
        {
            itemImage.enabled = true;
        }
    }

    void ReturnToStartingPosition()
    {
        // HideDragging runs only after the 0.25 second tween ends, so the slot image stays hidden
        // while the drag image moves back.
        GameController.instance.hud.inventory.draggingItemImageTransform.DOMove(myTransform.position, 0.25f).OnComplete(HideDragging);
    }

    public void Unequip()
    {
        // Only the shown image and itemAsset are cleared. The stored item keeps its fields.
        HideDragging();
        itemImage.enabled = false;
        itemAsset = null;
    }

    bool CanEquip(ItemType type)
    {
        // A slot typed as Inventory never accepts equipment. Any other slot takes only items of
        // its own type.
        if (slotType == ItemType.Inventory)
        {
            return false;
        }
        return type == slotType;
    }

    public bool Equip(ItemAsset itemAsset)
    {
        if (itemAsset == null || !CanEquip(itemAsset.type))
        {
            return false;
        }
        // Only itemAsset changes. The stored item and the image are left as they are.
        this.itemAsset = itemAsset;
        return true;
    }

    public void UpdateSlot(Sprite image)
    {
        itemImage.sprite = image;
        // Visibility follows item.asset, not the sprite passed in.
        itemImage.enabled = item.asset != null;
    }

    void OnDisable()
    {
        // Hides the shared drag image if the slot is disabled mid-drag, so the image isn't left on
        // screen.
        if (moving)
        {
            HideDragging();
        }
    }
}
