/*
 * A button that switches the current Photon room between public and private by flipping its
 * visible flag. It relabels itself with the translated state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_PrivateToggle : MonoBehaviour
{
    public TextMeshProUGUI text;

    private void OnEnable()
    {
        // OnEnable sets the label only when in a room; Toggle does not check for a room before
        // reading it.
        if(PhotonNetwork.room != null)
        {
            Check();
        }
    }

    void Check()
    {
        if (PhotonNetwork.room.visible)
        {
            text.text = GameController.instance.lang.Translate("Public");
        }
        else
        {
            text.text = GameController.instance.lang.Translate("Private");
        }
    }

    public void Toggle()
    {
        MyAnalytics.LogClick("PrivateToggle", "Click");
        GameController.instance.sound.PlayClick();
        PhotonNetwork.room.visible = !PhotonNetwork.room.visible;
        Check();
    }
}
