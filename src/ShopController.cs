using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store keeper's shop beside the inventory: one row per item for sale. Rows are made from the
/// prefab as needed and reused; pressing a row selects it and shows the buy button, which buys that
/// row's item.
/// </summary>
public class ShopController : MonoBehaviour
{
	public GameObject mainContainer;
	public Transform list;
	public GameObject rowPrefab;
	public GameObject buyButton;

	List<UI_ShopSellItem> rows = new List<UI_ShopSellItem>();
	UI_ShopSellItem chosen;

	public void Show(ItemAsset[] items)
	{
		mainContainer.SetActive(true);
		ShowBuyButton(false, null);

		for (int i = 0; i < items.Length; i++)
		{
			if (i == rows.Count)
			{
				rows.Add(NewRow());
			}

			rows[i].Init(items[i]);
			rows[i].Selected(false);
		}

		for (int i = items.Length; i < rows.Count; i++)
		{
			rows[i].Disable();
		}
	}

	UI_ShopSellItem NewRow()
	{
		GameObject row = Instantiate(rowPrefab) as GameObject;
		row.transform.SetParent(list, false);
		row.SetActive(true);
		return row.GetComponent<UI_ShopSellItem>();
	}

	public void Hide()
	{
		chosen = null;
		buyButton.SetActive(false);
		mainContainer.SetActive(false);
	}

	/// <summary>
	/// Only the given row is marked; hiding the button forgets the choice.
	/// </summary>
	public void ShowBuyButton(bool show, UI_ShopSellItem item)
	{
		chosen = show ? item : null;
		buyButton.SetActive(show);

		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].Selected(show && rows[i] == item);
		}
	}

	public void Buy()
	{
		if (chosen != null)
		{
			GameController.instance.sound.PlayClick();
			chosen.ConfirmBuy();
		}
	}
}
