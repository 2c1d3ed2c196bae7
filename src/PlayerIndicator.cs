public class PlayerIndicator : UnityEngine.MonoBehaviour {
    public UnityEngine.Transform target;
    public PlayerController player;
    public UnityEngine.UI.Image frame;
    public UnityEngine.UI.Image image;
    public PhotonPlayer photonPlayer;
    private UnityEngine.RectTransform myTransform;
    private float maxX;
    private float maxY;
    public float xM;
    public float yM;
    private UnityEngine.Vector2 pos;
    private UnityEngine.Vector2 posNormalize;
    private bool hidden;
    private float interval;
    public PlayerIndicator() {
    }
    private void Start() {
        myTransform = base.GetComponent<UnityEngine.RectTransform>();
        maxX = GameController.instance.hud.canvasRect.sizeDelta.x / 2f - 17f;
        maxY = GameController.instance.hud.canvasRect.sizeDelta.y / 2f - 17f;
        frame.enabled = true;
        image.enabled = true;
    }
    private void Update() {
        if (target == null || player == null) {
            MakeActive(false);
            return;
        }
        interval += UnityEngine.Time.deltaTime;
        if (interval < 0.5f) {
            return;
        }
        interval = 0f;
        UnityEngine.Vector2 offset = target.position - player.Position;
        bool centeredX = false;
        bool centeredY = false;
        if (offset.x < -xM) {
            pos.x = -1f;
        } else if (offset.x > xM) {
            pos.x = 1f;
        } else {
            centeredX = true;
        }
        if (offset.y < -yM) {
            pos.y = -1f;
        } else if (offset.y > yM) {
            pos.y = 1f;
        } else {
            if (centeredX) {
                DG.Tweening.ShortcutExtensions46.DOFade(frame, 0f, 0.15f);
                DG.Tweening.ShortcutExtensions46.DOFade(image, 0f, 0.15f);
                hidden = true;
                return;
            }
            centeredY = true;
        }
        if (centeredX || centeredY) {
            UnityEngine.Vector2 direction = offset.normalized;
            if (centeredX) {
                pos.x = direction.x * 2.5f;
                if (pos.x < -1f) {
                    pos.x = -1f;
                } else if (pos.x > 1f) {
                    pos.x = 1f;
                }
            }
            if (centeredY) {
                pos.y = direction.y * 2.5f;
                if (pos.y < -1f) {
                    pos.y = -1f;
                } else if (pos.y > 1f) {
                    pos.y = 1f;
                }
            }
        }
        if (hidden) {
            hidden = false;
            DG.Tweening.ShortcutExtensions46.DOFade(frame, 1f, 0.15f);
            DG.Tweening.ShortcutExtensions46.DOFade(image, 1f, 0.15f);
        }
        pos.x *= maxX;
        pos.y *= maxY;
        DG.Tweening.ShortcutExtensions46.DOAnchorPos(myTransform, pos, 0.25f, false);
        if ((int)photonPlayer.customProperties["dead"] == 1) {
            DG.Tweening.ShortcutExtensions.DOShakeScale(myTransform, 0.35f, 1f, 10, 90f, true);
        }
    }
    public void MakeActive(bool active) {
        base.gameObject.SetActive(active);
    }
    public bool IsActive {
        get {
            return base.gameObject.activeInHierarchy;
        }
    }
}
