using UnityEngine;

/// <summary>
/// The crafting panel beside the inventory, with a weapons tab and an items tab of recipe slots, and
/// a button that opens the workbench's recipes.
/// </summary>
public class CraftingManager : MonoBehaviour
{
	public GameObject mainContainer;
	public GameObject weaponsTab;
	public GameObject itemsTab;
	public CraftingRecipeList workbenchRecipes;

	public void Show()
	{
		mainContainer.SetActive(true);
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

	public void ShowWeapons()
	{
		GameController.instance.sound.PlayClick();
		weaponsTab.SetActive(true);
		itemsTab.SetActive(false);
	}

	public void ShowItems()
	{
		GameController.instance.sound.PlayClick();
		weaponsTab.SetActive(false);
		itemsTab.SetActive(true);
	}

	/// <summary>
	/// HudController.ShowWorkBenchCrafting toggles the inventory, and this button is only reachable
	/// with the inventory open, so the inventory is closed first for the call to reopen it.
	/// </summary>
	public void ShowWorkbench()
	{
		if (GameController.instance.hud.inventoryHUD.activeInHierarchy)
		{
			GameController.instance.hud.ShowInventory(true);
		}

		GameController.instance.hud.ShowWorkBenchCrafting(workbenchRecipes);
	}
}
