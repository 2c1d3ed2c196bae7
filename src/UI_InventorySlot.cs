/*
 * Drives one inventory, hotkey or storage slot: it shows the item sprite and count, and runs
 * drag-and-drop through the shared inventory on the HUD. Down asks the inventory whether the slot
 * may be picked up, then starts a coroutine that moves the shared dragging image. Up ends the drag
 * and offers the drop to the inventory's handlers in turn until one accepts. The hovering index
 * that Enter and Exit write into the inventory helps decide where a drop lands.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UI_InventorySlot : MonoBehaviour
{
    public Image itemImage;
    public Image shadowImage;
    public TextMeshProUGUI itemQuantity;
    /// <summary>
    /// Overwritten in Start with the sibling index, so the order of slots in the hierarchy defines
    /// their index.
    /// </summary>
    public int slotIndex;
    public bool isHotKey = true;
    public bool isStorage;
    public GameObject selected;
    public Slider hpBar;

    protected Transform myTransform;
    protected bool moving;
    protected float heldTime;
    protected Image slotImage;
    /// <summary>
    /// Tint for locked slots. Hotkey slots return early and never change tint.
    /// </summary>
    Color lockedColor = new Color(0.6901961f, 0.6039216f, 0.44705883f);
    /// <summary>
    /// Inventory slots with an index below this also refresh the hotkey bar. For example, a change
    /// in slot 3 calls UpdateHotKey(3).
    /// </summary>
    int kInventoryBarSlots = 5;

    private void Awake()
    {
        myTransform = transform;
        slotImage = GetComponent<Image>();

        if(hpBar != null)
        {
            hpBar.gameObject.SetActive(false);
        }

        itemImage.enabled = false;
    }

    private void Start()
    {
        slotIndex = transform.GetSiblingIndex();
    }

    public void Locked(bool locked)
    {
        if(isHotKey)
        {
            return;
        }

        if(locked)
        {
            slotImage.color = lockedColor;
        }
        else
        {
            slotImage.color = Color.white;
        }
    }

    /// <summary>
    /// Clears the selection and ends any drag so a disabled slot does not leave a floating item
    /// behind.
    /// </summary>
    private void OnDisable()
    {
        if (!isHotKey)
        {
            Select(false);
        }
        
        if (moving)
        {
            moving = false;
            HideDragging();
        }
    }

    public void UpdateSlot(Sprite image, int quantity)
    {
        // A positive quantity with a null sprite keeps the current sprite; only a quantity of zero
        // or less clears it.
        if (quantity > 0 && image != null)
        {
                itemImage.sprite = image;
        }
        else if(quantity <= 0)
        {
            itemImage.sprite = null;
        }

        itemQuantity.text = quantity.ToString();
        // The count label appears only for stacks of two or more, so a single item shows just its
        // sprite.
        itemQuantity.enabled = quantity > 1;
        itemImage.enabled = quantity == 0 ? false : true;
        shadowImage.enabled = itemImage.enabled;

        // Only main inventory slots update the hotkey bar; hotkey and storage slots skip this
        // step.
        if(!isHotKey && !isStorage)
        {
            if(slotIndex < kInventoryBarSlots)
            {
                GameController.instance.hud.inventory.UpdateHotKey(slotIndex);
            }
        }
    }

    public void HideSlot(bool hide)
    {
        gameObject.SetActive(!hide);
    }

    protected IEnumerator<float> _Moving()
    {
        // Copies this slot's sprite into the shared dragging image at the slot's position and
        // hides the slot's own image, so the item looks lifted.
        GameController.instance.hud.inventory.draggingItemImage.sprite = itemImage.sprite;
        GameController.instance.hud.inventory.draggingItemImageTransform.position = myTransform.position;
        GameController.instance.hud.inventory.draggingItemImage.enabled = true;
        itemImage.enabled = false;

        // While the inventory panel is closed, only hotkey slots follow the pointer. Other slots
        // leave the image at the slot until Up.
        if(!GameController.instance.hud.inventory.Opened && !isHotKey)
        {
            yield break;
        }

        // Follows the mouse every frame until Up clears moving. The z coordinate is set to zero.
        while(moving)
        {
            Vector3 pos = Input.mousePosition;
            pos.z = 0;
            GameController.instance.hud.inventory.draggingItemImageTransform.position = pos;
            yield return 0f;
        }
    }

    public virtual void Enter()
    {
        GameController.instance.hud.inventory.hoveringOverSlotIndex = slotIndex;
    }

    public virtual void Exit()
    {
        GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
    }

    public virtual void Down()
    {
        // DownSlot decides whether this slot may start a drag. If it refuses, nothing moves and Up
        // only resets the shared hover and selling state.
        if (GameController.instance.hud.inventory.DownSlot(slotIndex, isHotKey))
        {
            GameController.instance.sound.PlayClick();
            moving = true;
            Timing.RunCoroutine(_Moving());
        }
    }

    public virtual void Up()
    {
        if (moving)
        {
            moving = false;

            // A release over the same slot with heldTime under 0.2 seconds counts as a tap, and
            // the item is simply shown again in place.
            if (GameController.instance.hud.inventory.hoveringOverSlotIndex == slotIndex && heldTime < 0.2f)
            {
                itemImage.enabled = true;
                shadowImage.enabled = true;
            }
            else
            {
                // The chain stops at the first handler that returns true, so their order sets
                // which target wins. The branches have no body of their own.
                if(GameController.instance.hud.inventory.IsTrashingItem(slotIndex))
                {

                }
                else if(GameController.instance.hud.inventory.MoveItemFrom(slotIndex))
                {
                }
                else if(GameController.instance.hud.inventory.MoveItemToStorage(slotIndex))
                {
                }
                else if(GameController.instance.hud.inventory.MoveItemToEquip(slotIndex))
                {
                }
                else if(GameController.instance.hud.inventory.SellItem(slotIndex))
                {
                }
                else if(GameController.instance.hud.inventory.MoveItemToInventory(slotIndex))
                {
                }
                else if(GameController.instance.hud.inventory.AddToCombine(slotIndex))
                {
                }
                else if(!EventSystem.current.IsPointerOverGameObject())
                {
                    // Reached only when no handler took the item and the pointer is not over any
                    // UI object. Hotkey items may be dropped with DropSlotItem; otherwise the
                    // image slides back to the slot.
                    if(isHotKey && GameController.instance.hud.inventory.DropSlotItem())
                    {
                    }
                    else
                    {
                        ReturnToStartingPosition();
                    }
                }
            }

            HideDragging();
            heldTime = 0;
        }
        // These are reset whether or not a drag happened, so stale hover, selection or selling
        // state cannot affect the next press.
        GameController.instance.hud.inventory.selectedSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;

        GameController.instance.hud.inventory.selling = false;
    }

    void DragAndDrop()
    {
        HideDragging();

        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.y++;
        if (GameController.instance.hud.inventory.Placeable)
        {
        }

        GameController.instance.hud.inventory.PlaceSlot(slotIndex, pos);
    }

    public void Select(bool select)
    {
        selected.SetActive(select);
    }

    /// <summary>
    /// Re-enables the slot image from its current sprite, so a slot that was emptied by the drop
    /// stays blank.
    /// </summary>
    protected void HideDragging()
    {
        GameController.instance.hud.inventory.draggingItemImage.enabled = false;
        if(itemImage.sprite == null)
        {
            itemImage.enabled = false;
            shadowImage.enabled = false;
        }
        else
        {
            itemImage.enabled = true;
            shadowImage.enabled = true;
        }
    }

    protected void ReturnToStartingPosition()
    {
        // Tweens the drag image back to the slot over 0.25 seconds and hides it only when it
        // arrives.
        GameController.instance.hud.inventory.draggingItemImageTransform.DOMove(myTransform.position, 0.25f).OnComplete(HideDragging);
    }
}
