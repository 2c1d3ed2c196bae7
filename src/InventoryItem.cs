/*
 * An inventory slot's quantity and asset; assetId starts at -1, and Sprite is null when there is
 * no asset.
 */
using UnityEngine;

public class InventoryItem {
    public int quantity;
    public ItemAsset asset;
    public int assetId = -1;
    public Sprite Sprite {
        get {
            return asset == null ? null : asset.sprite;
        }
    }
}
