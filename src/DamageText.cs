public class DamageText : UnityEngine.MonoBehaviour {
    private const float duration = 2f;
    private TMPro.TextMeshPro text;
    private UnityEngine.Transform myTransform;
    private UnityEngine.Color critColor = new UnityEngine.Color(1f, 0.3529412f, 0f, 1f);
    public DamageText() {
    }
    private void Awake() {
        text = base.GetComponent<TMPro.TextMeshPro>();
        myTransform = base.transform;
    }
    private void Show(int dmg, UnityEngine.Transform parent, bool crit, UnityEngine.Vector3 pos, UnityEngine.Color color) {
        text.text = dmg.ToString();
        text.color = crit ? critColor : color;
        if (parent != null) {
            myTransform.SetParent(parent, false);
        }
        pos.z = -20f;
        myTransform.position = pos;
        DG.Tweening.TweenSettingsExtensions.OnComplete<DG.Tweening.Tweener>(DG.Tweening.ShortcutExtensions.DOLocalMoveY(myTransform, myTransform.localPosition.y + UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(0.5f, 1f), false), new DG.Tweening.TweenCallback(KillText));
        DG.Tweening.ShortcutExtensionsTextMeshPro.DOFade(text, 0.5f, 2f);
    }
    private void KillText() {
        DG.Tweening.ShortcutExtensions.DOComplete(text, false);
        FastPoolManager.GetPool(Definitions.kDmgTextPoolId, null, false).FastDestroy(base.gameObject);
    }
    public void SetDamage(int dmg, UnityEngine.Transform parent, bool crit, UnityEngine.Vector3 pos) {
        Show(dmg, parent, crit, pos, UnityEngine.Color.white);
    }
    public void SetHeal(int dmg, UnityEngine.Transform parent, bool crit, UnityEngine.Vector3 pos) {
        Show(dmg, parent, crit, pos, UnityEngine.Color.red);
    }
    public void SetMana(int dmg, UnityEngine.Transform parent, bool crit, UnityEngine.Vector3 pos) {
        Show(dmg, parent, crit, pos, UnityEngine.Color.blue);
    }
    public void SetTrapDamage(int dmg, UnityEngine.Transform parent, bool crit, UnityEngine.Vector3 pos) {
        Show(dmg, parent, crit, pos, UnityEngine.Color.cyan);
    }
}
