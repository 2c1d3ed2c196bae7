/*
 * A toast entry that shows its text for four seconds, fades out over half a second and then
 * returns itself to its pool. Show moves it to the last sibling so the newest message draws on
 * top, and restores the base color because an earlier fade may have left alpha at zero. OnDisable
 * kills the fade tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MovementEffects;
using TMPro;
using DG.Tweening;

public class UI_MessageItem : MonoBehaviour
{
    public int poolId;
    public TextMeshProUGUI text;

    Transform myTransform;
    Color baseColor;

    private void Awake()
    {
        baseColor = text.color;
        myTransform = transform;
    }

    public void Show(string txt)
    {
        myTransform.SetAsLastSibling();
        text.color = baseColor;
        text.text = txt;
        Timing.RunCoroutine(RemoveIn());
    }

    IEnumerator<float> RemoveIn()
    {
        yield return Timing.WaitForSeconds(4f);
        Hide();
    }

    void Hide()
    {
        text.DOFade(0f, 0.5f).OnComplete(Remove);
    }

    void Remove()
    {
        FastPoolManager.GetPool(poolId, null, false).FastDestroy(gameObject);
    }

    private void OnDisable()
    {
        text.DOKill();
    }
}
