/*
 * Opens and closes the options panel with a scale tween and a dimming overlay. Awake caches the
 * panel transform and hides the panel. Open acts as a toggle and calls Close when the panel is
 * already visible.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UI_Options : MonoBehaviour
{
    public Image alpha;
    public GameObject mainContainer;
    Transform myTransform;

    private void Awake()
    {
        myTransform = mainContainer.transform;
        mainContainer.SetActive(false);
    }

    public void Close(float speed = 0.05f)
    {
        if (mainContainer.activeInHierarchy)
        {
            // Completes any running tween first, so a Close right after an Open starts from the
            // final scale. The panel is deactivated only after the shrink to 0.75 finishes.
            myTransform.DOComplete();
            myTransform.DOScale(0.75f, speed).OnComplete(Hide);
            alpha.enabled = false;
        }
    }

    void Hide()
    {
        mainContainer.SetActive(false);
    }

    public void Open(float speed = 0.05f)
    {
        if (!mainContainer.activeInHierarchy)
        {
            myTransform.DOComplete();
            // The overlay color is reset before fading to 0.85 over 0.3 seconds.
            alpha.color = Definitions.m_FadedBlack;
            myTransform.DOScale(1f, speed);
            alpha.DOFade(0.85f, 0.3f);
            alpha.enabled = true;

            mainContainer.SetActive(true);
        }
        else
        {
            Close();
        }
    }

    private void OnDisable()
    {
        myTransform.DOKill();
    }
}
