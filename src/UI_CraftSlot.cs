using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One recipe in a crafting list: shows what it makes, and on a press shows its materials and marks
/// itself as the selected one among its siblings.
/// </summary>
public class UI_CraftSlot : MonoBehaviour
{
	public GameObject selected;
	public ReceipesAsset recipe;
	public int slotIndex;
	public Image itemImage;
	public TextMeshProUGUI title;

	void Start()
	{
		// Slots placed by the scene come with their recipe; slots made at run time get it in Init.
		if (recipe != null)
		{
			ShowRecipe();
		}
	}

	public void Init(ReceipesAsset recipe, int slotIndex)
	{
		this.recipe = recipe;
		this.slotIndex = slotIndex;
		Select(false);
		ShowRecipe();
	}

	void ShowRecipe()
	{
		itemImage.sprite = recipe.result.sprite;
		title.text = recipe.result.Title;
	}

	public void Select(bool select)
	{
		selected.SetActive(select);
	}

	public virtual void ShowInfo()
	{
		GameController.instance.sound.PlayClick();

		Transform list = transform.parent;
		if (list != null)
		{
			for (int i = 0; i < list.childCount; i++)
			{
				UI_CraftSlot slot = list.GetChild(i).GetComponent<UI_CraftSlot>();
				if (slot != null && slot != this)
				{
					slot.Select(false);
				}
			}
		}

		Select(true);
		GameController.instance.hud.craftInfo.ShowCraft(recipe);
	}
}
