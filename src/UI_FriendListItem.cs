/*
 * Fills one friend-list row from an id, an online flag, a game name and a nickname. The row then
 * lets the player join the friend's game, or remove the friend after a yes/no prompt.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_FriendListItem : MonoBehaviour
{

    public TextMeshProUGUI title;
    public Image onlineIcon;
    public TextMeshProUGUI join;
    public Text nickname;
    public Sprite[] onlineIcons;

    string gameName;
    bool online;
    string uid;

    public void Init(string uid, bool online, string gameName, string nickname)
    {
        title.text = uid;
        this.online = online;
        this.gameName = gameName;
        this.nickname.text = nickname;
        this.uid = uid;
        // Icon 1 marks online and icon 0 marks offline, so onlineIcons needs at least two sprites.
        if (online)
        {
            onlineIcon.sprite = onlineIcons[1];
        }
        else
        {
            onlineIcon.sprite = onlineIcons[0];
        }
        // An empty game name hides the Join button.
        if (gameName.Length == 0)
        {
            join.gameObject.SetActive(false);
        }
        else
        {
            join.gameObject.SetActive(true);
            join.text = GameController.instance.lang.Translate("Join");
        }
    }

    public void Join()
    {
        // An offline friend gets a message instead of a join attempt. An online friend without a
        // game name does nothing.
        if (!online)
        {
            GameController.instance.hud.message.Show("Player is offline", true);
        }
        else if (gameName != string.Empty)
        {
            GameController.instance.networkManager.JoinFriendGame(gameName);
        }
    }

    public void RemoveFriend()
    {
        GameController.instance.hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate(Definitions.kRemoveFriendText), ConfirmRemove, GameController.instance.lang.Translate(Definitions.kYes), null, GameController.instance.lang.Translate(Definitions.kNo));
    }

    /// <summary>
    /// Runs only when the prompt is confirmed. The row is deactivated rather than destroyed.
    /// </summary>
    private void ConfirmRemove()
    {
        GameController.instance.friends.RemoveFriend(uid);
        gameObject.SetActive(false);
    }
}
