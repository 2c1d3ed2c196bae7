using UnityEngine;

/// <summary>
/// Easy Save 2 serializer for InventoryItem: the asset is stored by id.
/// </summary>
public class ES2UserType_InventoryItem : ES2Type
{
	public ES2UserType_InventoryItem() : base(typeof(InventoryItem)){}

	/// <summary>
	/// Field order here must match Read exactly: assetId then quantity.
	/// </summary>
	public override void Write(object obj, ES2Writer writer)
	{
		InventoryItem data = (InventoryItem)obj;
		writer.Write<int>(data.assetId);
		writer.Write<int>(data.quantity);
	}

	public override object Read(ES2Reader reader)
	{
		InventoryItem data = new InventoryItem();
		Read(reader, data);
		return data;
	}

	public override void Read(ES2Reader reader, object c)
	{
		InventoryItem data = (InventoryItem)c;
		data.assetId = reader.Read<int>();
		data.quantity = reader.Read<int>();
	}
}
