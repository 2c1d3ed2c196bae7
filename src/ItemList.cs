using UnityEngine;

/// <summary>
/// Every item of the game, looked up by id; currency is the coin that selling pays.
/// </summary>
public class ItemList : ScriptableObject
{
	public ItemAsset currency;
	public ItemAsset[] items = new ItemAsset[0];

	public ItemAsset Item(int id)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].id == id)
			{
				return items[i];
			}
		}
		return null;
	}

	public Sprite Sprite(int id)
	{
		ItemAsset item = Item(id);
		return item == null ? null : item.sprite;
	}
}
