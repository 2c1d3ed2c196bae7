/// <summary>
/// The recipes a workbench offers.
/// </summary>
[System.Serializable]
public class CraftingRecipeList
{
	public ReceipesAsset[] recipes = new ReceipesAsset[0];
}
