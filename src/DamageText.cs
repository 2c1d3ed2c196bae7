/*
 * A floating number shown over a hit target and returned to a pool when done. Each public setter
 * passes its own colour to Show, and a critical hit replaces that colour with orange. The text
 * rises and fades, and the end of the rise sends it back to the pool.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class DamageText : MonoBehaviour {
    private const float duration = 2f;
    private TextMeshPro text;
    private Transform myTransform;
    private Color critColor = new Color(1f, 0.3529412f, 0f, 1f);
    private void Awake() {
        text = GetComponent<TextMeshPro>();
        myTransform = transform;
    }
    private void Show(int dmg, Transform parent, bool crit, Vector3 pos, Color color) {
        text.text = dmg.ToString();
        text.color = crit ? critColor : color;
        if (parent != null) {
            myTransform.SetParent(parent, false);
        }
        // A fixed depth of -20 is set before the move, so the tween starts from this world
        // position.
        pos.z = -20f;
        myTransform.position = pos;
        myTransform.DOLocalMoveY(myTransform.localPosition.y + Random.Range(1f, 1.5f), Random.Range(0.5f, 1f), false).OnComplete(KillText);
        text.DOFade(0.5f, duration);
    }
    private void KillText() {
        // The fade runs for 2 seconds but the rise ends within 1, so the fade is completed here
        // before the object goes back to the pool.
        text.DOComplete(false);
        FastPoolManager.GetPool(Definitions.kDmgTextPoolId, null, false).FastDestroy(gameObject);
    }
    public void SetDamage(int dmg, Transform parent, bool crit, Vector3 pos) {
        Show(dmg, parent, crit, pos, Color.white);
    }
    public void SetHeal(int dmg, Transform parent, bool crit, Vector3 pos) {
        Show(dmg, parent, crit, pos, Color.red);
    }
    public void SetMana(int dmg, Transform parent, bool crit, Vector3 pos) {
        Show(dmg, parent, crit, pos, Color.blue);
    }
    public void SetTrapDamage(int dmg, Transform parent, bool crit, Vector3 pos) {
        Show(dmg, parent, crit, pos, Color.cyan);
    }
}
