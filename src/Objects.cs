/*
 * Base class for world objects. Awake caches the transform, the first child as the sprite holder
 * with its SpriteRenderer, a circle collider or else a box collider, and the PhotonView. It then
 * sets networkObjectId from the instance ID and calls Setup, so subclass setup can rely on those
 * references. The virtual members give defaults for subclasses to override, and Remove returns the
 * object to the pool keyed by its asset id.
 */
using UnityEngine;

public class Objects : Photon.MonoBehaviour {
    public ItemAsset itemAsset;
    public int networkObjectId;
    public bool alive;
    protected SpriteRenderer sprite;
    protected Transform myTransform;
    protected Transform spriteTransform;
    protected Collider2D collider;
    protected bool inited;
    protected PhotonView photonView;
    private void Awake() {
        myTransform = transform;
        spriteTransform = myTransform.GetChild(0);
        sprite = spriteTransform.GetComponent<SpriteRenderer>();
        if (GetComponent<CircleCollider2D>() != null) {
            collider = GetComponent<CircleCollider2D>();
        } else {
            collider = GetComponent<BoxCollider2D>();
        }
        photonView = GetComponent<PhotonView>();
        networkObjectId = GetInstanceID();
        Setup();
    }
    protected virtual void Setup() {
    }
    public Vector3 Position {
        get {
            return myTransform.position;
        }
    }
    private void OnMouseDown() {
    }
    private void OnMouseUp() {
    }
    public virtual bool Left() {
        return true;
    }
    public virtual bool Harvest(ItemAsset item) {
        return false;
    }
    public virtual bool TakeHit(int dmg) {
        return true;
    }
    public virtual void RPCTakeDamage(int dmg) {
    }
    public virtual void Remove() {
        FastPoolManager.GetPool(itemAsset.id, itemAsset.prefab, true).FastDestroy(gameObject);
    }
    public virtual void Interact(ItemAsset item) {
    }
    public virtual bool ShowDialog() {
        return true;
    }
    public Collider2D Collider {
        get {
            return collider;
        }
    }
    public int NetID {
        get {
            // The Photon ID of the view's owner; ItemDrop.RpcLoot compares it with the looter's
            // ID.
            return photonView.owner.ID;
        }
    }
}
