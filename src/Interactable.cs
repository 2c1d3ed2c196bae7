/*
 * Base type whose Interact does nothing until a subclass overrides it.
 */
using UnityEngine;

public class Interactable : MonoBehaviour {
    public virtual void Interact(ItemAsset item) {
    }
}
