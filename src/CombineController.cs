using System.Text;
using UnityEngine;
using TMPro;

/// <summary>
/// The combine panel: inventory items dragged onto its slots are shown there (the inventory keeps
/// them), and a recipe book lists the combinations of one tier.
/// </summary>
public class CombineController : MonoBehaviour
{
	public GameObject mainContainer;
	public UI_CombineSlot[] combineSlots = new UI_CombineSlot[0];
	public GameObject recipeBook;
	public TextMeshProUGUI bookTitle;
	public TextMeshProUGUI bookRecipes;
	public ReceipesAsset[] tier1 = new ReceipesAsset[0];
	public ReceipesAsset[] tier2 = new ReceipesAsset[0];
	public ReceipesAsset[] tier3 = new ReceipesAsset[0];

	StringBuilder sb = new StringBuilder();

	void Awake()
	{
		// A slot's index is its place in the array, which is what the inventory's hover index means.
		for (int i = 0; i < combineSlots.Length; i++)
		{
			combineSlots[i].slotIndex = i;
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

	public void AddToCombine(int slotIndex, ItemAsset item)
	{
		GameController.instance.sound.PlayClick();
		combineSlots[slotIndex].SetItem(item);
	}

	ReceipesAsset[] Recipes(CombineTier tier)
	{
		switch (tier)
		{
			case CombineTier.Tier2: return tier2;
			case CombineTier.Tier3: return tier3;
			default: return tier1;
		}
	}

	/// <summary>
	/// One line per recipe, e.g. "Iron Sword = Iron x3 + Wood x1".
	/// </summary>
	public void ShowRecipeList(CombineTier tier)
	{
		GameController.instance.sound.PlayClick();

		ReceipesAsset[] recipes = Recipes(tier);
		sb.Remove(0, sb.Length);

		for (int i = 0; i < recipes.Length; i++)
		{
			if (i > 0)
			{
				sb.Append('\n');
			}

			sb.Append(recipes[i].result.Title);
			sb.Append(" = ");

			for (int m = 0; m < recipes[i].receipes.Length; m++)
			{
				if (m > 0)
				{
					sb.Append(" + ");
				}

				sb.Append(recipes[i].receipes[m].itemAsset.Title);
				sb.Append(" x");
				sb.Append(recipes[i].receipes[m].quantity);
			}
		}

		bookTitle.text = GameController.instance.lang.Translate("Tier") + " " + ((int)tier + 1);
		bookRecipes.text = sb.ToString();
		recipeBook.SetActive(true);
	}

	public void HideRecipeList()
	{
		recipeBook.SetActive(false);
	}
}
