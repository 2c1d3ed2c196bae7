public class InventoryItem {
    public int quantity;
    public ItemAsset asset;
    public int assetId = -1;
    public InventoryItem() {
    }
    public UnityEngine.Sprite Sprite {
        get {
            return asset == null ? null : asset.sprite;
        }
    }
}
