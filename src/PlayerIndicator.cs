/*
 * A canvas marker that points from the local player toward another player's target. Twice a second
 * it compares the two positions and pins each axis that lies beyond its margin to the matching
 * canvas edge, then slides the marker there. When both axes are within their margins, it fades the
 * marker out. The marker shakes when that player's dead property is 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerIndicator : MonoBehaviour {
    public Transform target;
    public PlayerController player;
    public Image frame;
    public Image image;
    public PhotonPlayer photonPlayer;
    private RectTransform myTransform;
    private float maxX;
    private float maxY;
    public float xM;
    public float yM;
    private Vector2 pos;
    private Vector2 posNormalize;
    private bool hidden;
    private float interval;
    private void Start() {
        myTransform = GetComponent<RectTransform>();
        // Half the canvas size, less 17 on each side, is the furthest the marker can be anchored.
        maxX = GameController.instance.hud.canvasRect.sizeDelta.x / 2f - 17f;
        maxY = GameController.instance.hud.canvasRect.sizeDelta.y / 2f - 17f;
        frame.enabled = true;
        image.enabled = true;
    }
    private void Update() {
        // A missing target or player deactivates the object, which also stops Update.
        if (target == null || player == null) {
            MakeActive(false);
            return;
        }
        interval += Time.deltaTime;
        if (interval < 0.5f) {
            return;
        }
        interval = 0f;
        Vector2 offset = target.position - player.Position;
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
                frame.DOFade(0f, 0.15f);
                image.DOFade(0f, 0.15f);
                hidden = true;
                return;
            }
            centeredY = true;
        }
        // An axis inside its margin follows the direction instead. For example, an offset of (10,
        // 1) with xM of 5 normalises to about (0.995, 0.0995), so y becomes 0.249 after the factor
        // of 2.5 and the clamp to -1 to 1.
        if (centeredX || centeredY) {
            Vector2 direction = offset.normalized;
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
            frame.DOFade(1f, 0.15f);
            image.DOFade(1f, 0.15f);
        }
        // Turns the -1 to 1 position into canvas units before the tween.
        pos.x *= maxX;
        pos.y *= maxY;
        myTransform.DOAnchorPos(pos, 0.25f, false);
        if ((int)photonPlayer.customProperties["dead"] == 1) {
            myTransform.DOShakeScale(0.35f, 1f, 10, 90f, true);
        }
    }
    public void MakeActive(bool active) {
        gameObject.SetActive(active);
    }
    public bool IsActive {
        get {
            return gameObject.activeInHierarchy;
        }
    }
}
