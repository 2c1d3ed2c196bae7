public class Objects : Photon.MonoBehaviour {
    public ItemAsset itemAsset;
    public int networkObjectId;
    public bool alive;
    protected UnityEngine.SpriteRenderer sprite;
    protected UnityEngine.Transform myTransform;
    protected UnityEngine.Transform spriteTransform;
    protected UnityEngine.Collider2D collider;
    protected bool inited;
    protected PhotonView photonView;
    public Objects() {
    }
    private void Awake() {
        myTransform = base.transform;
        spriteTransform = myTransform.GetChild(0);
        sprite = spriteTransform.GetComponent<UnityEngine.SpriteRenderer>();
        if (base.GetComponent<UnityEngine.CircleCollider2D>() != null) {
            collider = base.GetComponent<UnityEngine.CircleCollider2D>();
        } else {
            collider = base.GetComponent<UnityEngine.BoxCollider2D>();
        }
        photonView = base.GetComponent<PhotonView>();
        networkObjectId = base.GetInstanceID();
        Setup();
    }
    protected virtual void Setup() {
    }
    public UnityEngine.Vector3 Position {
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
        FastPoolManager.GetPool(itemAsset.id, itemAsset.prefab, true).FastDestroy(base.gameObject);
    }
    public virtual void Interact(ItemAsset item) {
    }
    public virtual bool ShowDialog() {
        return true;
    }
    public UnityEngine.Collider2D Collider {
        get {
            return collider;
        }
    }
    public int NetID {
        get {
            return photonView.owner.ID;
        }
    }
}
