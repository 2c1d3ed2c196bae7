/// <summary>
/// One material of a recipe: the item and how many are needed.
/// </summary>
[System.Serializable]
public class Receipe
{
	public ItemAsset itemAsset;
	public int quantity;
}
