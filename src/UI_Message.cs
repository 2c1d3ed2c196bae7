/*
 * Posts a short on-screen message. Each call takes a pooled UI_MessageItem from message.poolId,
 * parents it under container and shows the text. The text is translated through the language
 * service unless translate is false.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using TMPro;
using DG.Tweening;

public class UI_Message : MonoBehaviour
{
    public UI_MessageItem message;
    public Transform container;

    public void Show(string txt, bool translate = true)
    {
        GameObject newItem = FastPoolManager.GetPool(message.poolId, message.gameObject).FastInstantiate();
        newItem.transform.SetParent(container, false);
        if (translate)
        {
            newItem.GetComponent<UI_MessageItem>().Show(GameController.instance.lang.Translate(txt));
        }
        else
        {
            newItem.GetComponent<UI_MessageItem>().Show(txt);
        }
    }
}
