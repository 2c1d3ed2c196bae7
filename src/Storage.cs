using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The storage panel: a box of item slots beside the inventory, saved per player slot. Items move in
/// and out by drag and drop through InventoryManager; its slots are UI_StorageSlot cells made from
/// the slot prefab.
/// </summary>
public class Storage : MonoBehaviour
{
	public GameObject mainContainer;
	public Transform slotContainer;
	public GameObject storageSlotPrefab;
	public int slots = 25;

	List<InventoryItem> items;
	UI_InventorySlot[] storageSlot;

	void Awake()
	{
		Init();
		mainContainer.SetActive(false);
	}

	/// <summary>
	/// Guarded so Load and Items work before Awake. The slots are made while the panel is still
	/// active, so they wake up and can be filled while it is hidden.
	/// </summary>
	void Init()
	{
		if (items != null)
		{
			return;
		}

		items = new List<InventoryItem>();
		storageSlot = new UI_InventorySlot[slots];

		for (int i = 0; i < slots; i++)
		{
			items.Add(new InventoryItem());

			GameObject slotObject = Instantiate(storageSlotPrefab) as GameObject;
			slotObject.transform.SetParent(slotContainer, false);
			slotObject.name = "StorageSlot_" + i;
			slotObject.SetActive(true);
			storageSlot[i] = slotObject.GetComponent<UI_StorageSlot>();
			storageSlot[i].isHotKey = false;
			storageSlot[i].isStorage = true;
			storageSlot[i].slotIndex = i;
		}
	}

	/// <summary>
	/// Same file as the inventory, one tag per player slot.
	/// </summary>
	public string SavePath
	{
		get
		{
			return Definitions.m_CharacterSavePath + "&tag=storage_pSlot" + GameController.instance.playerSlot;
		}
	}

	public void Show()
	{
		mainContainer.SetActive(true);
	}

	public void Hide()
	{
		mainContainer.SetActive(false);
	}

	/// <summary>
	/// Like the inventory, nothing is written before the character is initialised, so an empty
	/// storage never overwrites a save during startup.
	/// </summary>
	public void Save()
	{
		Init();

		if (GameController.instance.charInited)
		{
			ES2.Save(items, SavePath);
		}
	}

	/// <summary>
	/// Ids -1 and 0 count as empty; slots the save does not cover are emptied.
	/// </summary>
	public void Load()
	{
		Init();

		List<InventoryItem> saved = ES2.Exists(SavePath) ? ES2.LoadList<InventoryItem>(SavePath) : new List<InventoryItem>();

		for (int i = 0; i < items.Count; i++)
		{
			if (i < saved.Count && saved[i].assetId != -1 && saved[i].assetId != 0)
			{
				items[i].assetId = saved[i].assetId;
				items[i].asset = GameController.instance.itemList.Item(saved[i].assetId);
				items[i].quantity = saved[i].quantity;
			}
			else
			{
				ClearSlot(i);
			}

			UpdateSlot(i);
		}

		DeselectAll();
	}

	public InventoryItem Items(int index)
	{
		Init();
		return items[index];
	}

	public void DeselectAll()
	{
		for (int i = 0; i < storageSlot.Length; i++)
		{
			storageSlot[i].Select(false);
		}
	}

	/// <summary>
	/// Selecting one slot deselects the others.
	/// </summary>
	public void SelectSlot(int index, bool select)
	{
		if (select)
		{
			DeselectAll();
		}

		storageSlot[index].Select(select);
	}

	/// <summary>
	/// Empties the data only; callers refresh the cell with UpdateSlot.
	/// </summary>
	public void ClearSlot(int index)
	{
		items[index].assetId = -1;
		items[index].asset = null;
		items[index].quantity = 0;
		storageSlot[index].Select(false);
	}

	public void UpdateSlot(int index)
	{
		storageSlot[index].UpdateSlot(items[index].Sprite, items[index].quantity);
	}
}
