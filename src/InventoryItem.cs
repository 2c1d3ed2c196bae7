public class InventoryItem {
    public int quantity;
    public ItemAsset asset;
    public int assetId = -1;
    public InventoryItem() {
    }
    public UnityEngine.Sprite Sprite {
        get {
            return (UnityEngine.Object)asset == (UnityEngine.Object)null ? null : asset.sprite;
        }
    }
}
