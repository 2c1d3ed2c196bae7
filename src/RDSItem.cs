/// <summary>
/// A loot table entry that carries the item it drops.
/// </summary>
public class RDSItem : rds.IRDSObject
{
	ItemAsset item;

	public RDSItem(ItemAsset item, double probability)
	{
		this.item = item;
		rdsProbability = probability;
	}

	public double rdsProbability { get; set; }

	public ItemAsset ItemAsset
	{
		get { return item; }
	}
}
