using UnityEngine;

/// <summary>
/// Throws items into the world from their pools. Zone -1 means a drop in town.
/// </summary>
public class DropManager : MonoBehaviour
{
	public void DropItem(Vector3 pos, int xForce, int yForce, ItemAsset item, int quantity, int zone = -1, bool localDrop = false)
	{
		GameObject drop = FastPoolManager.GetPool(item.id, item.prefab).FastInstantiate();
		drop.GetComponent<ItemDrop>().Init(pos, xForce, yForce, quantity, zone, localDrop);
	}
}
