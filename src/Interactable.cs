public class Interactable : UnityEngine.MonoBehaviour {
    public Interactable() {
    }
    public virtual void Interact(ItemAsset item) {
    }
}
