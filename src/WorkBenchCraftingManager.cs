using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The workbench panel: one slot per recipe of the list it is opened with. Slots are made from the
/// prefab as needed and reused; those beyond the list are hidden.
/// </summary>
public class WorkBenchCraftingManager : MonoBehaviour
{
	public GameObject mainContainer;
	public Transform list;
	public GameObject slotPrefab;

	List<UI_WorkbenchCraftSlot> slots = new List<UI_WorkbenchCraftSlot>();

	public void Show(CraftingRecipeList recipes)
	{
		mainContainer.SetActive(true);

		for (int i = 0; i < recipes.recipes.Length; i++)
		{
			if (i == slots.Count)
			{
				slots.Add(NewSlot());
			}

			slots[i].gameObject.SetActive(true);
			slots[i].Init(recipes.recipes[i], i);
		}

		for (int i = recipes.recipes.Length; i < slots.Count; i++)
		{
			slots[i].gameObject.SetActive(false);
		}
	}

	UI_WorkbenchCraftSlot NewSlot()
	{
		GameObject slotObject = Instantiate(slotPrefab) as GameObject;
		slotObject.transform.SetParent(list, false);
		slotObject.SetActive(true);
		return slotObject.GetComponent<UI_WorkbenchCraftSlot>();
	}

	/// <summary>
	/// Also closes the recipe materials popup when this panel was the one showing it.
	/// </summary>
	public void Hide()
	{
		if (mainContainer.activeSelf)
		{
			GameController.instance.hud.craftInfo.Close();
		}

		mainContainer.SetActive(false);
	}

	/// <summary>
	/// The pressed slot marks itself; every other slot is deselected here.
	/// </summary>
	public void ShowCraft(ReceipesAsset recipe, int slotIndex)
	{
		for (int i = 0; i < slots.Count; i++)
		{
			if (i != slotIndex)
			{
				slots[i].Select(false);
			}
		}

		GameController.instance.hud.craftInfo.ShowCraft(recipe);
	}
}
