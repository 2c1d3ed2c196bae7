/*
 * Shows the game-over panel over a fading black overlay. In survival mode the score label shows
 * the days survived, and an offline game grants one reward item by day tier, revealed by a short
 * coroutine. Other modes show the numeric score at once. The panel's buttons either revive the
 * player after an ad or send them back to town, and both then hide the panel.
 */
using DG.Tweening;
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Gameover : MonoBehaviour
{

    public TextMeshProUGUI score;
    public Image screenshotImage;
    public GameObject menuButton;
    public GameObject townButton;
    public GameObject adReviveButton;
    public TextMeshProUGUI menuButtonText;
    public Image alpha;
    public GameObject reward;
    public Image rewardImage;
    public ItemAsset[] rewards;
    public GameObject shareOthersButton;

    void Awake()
    {
        // Starts hidden; Show enables it.
        alpha.enabled = false;
        gameObject.SetActive(false);
        adReviveButton.SetActive(false);
    }

    public void Hide()
    {
        alpha.enabled = false;
        gameObject.SetActive(false);
    }

    public void Show(int score, int zone, bool survival)
    {
        this.score.gameObject.SetActive(false);
        reward.SetActive(false);
        if (survival)
        {
            // Example: day 20 falls in the 19–44 tier and grants rewards[1]. Days up to 6 grant
            // nothing.
            int days = (int)GameController.instance.time.day;
            bool rewarded = false;
            if (PhotonNetwork.offlineMode)
            {
               if (days > 6 && days < 19)
                {
                    rewardImage.sprite = rewards[0].sprite;
                    GameController.instance.hud.inventory.AddToInventory(rewards[0], 1, true);
                    rewarded = true;
                }
                else if (days >= 19 && days < 45)
                {
                    rewardImage.sprite = rewards[1].sprite;
                    GameController.instance.hud.inventory.AddToInventory(rewards[1], 1, true);
                    rewarded = true;
                }
               else if (days >= 45)
                {
                    rewardImage.sprite = rewards[2].sprite;
                    GameController.instance.hud.inventory.AddToInventory(rewards[2], 1, true);
                    rewarded = true;
                }
                // Without a reward the score label stays hidden in survival mode, since only
                // _DoScore shows it.
                if (rewarded)
                {
                    Timing.RunCoroutine(_DoScore());
                    this.score.text = days + Definitions.kDaysRewardText;
                }
            }
            // Saves a true flag under the hacker tag for any run past day 500, online or offline.
            if (days > 500)
            {
                ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=hacker");
            }
            
        }
        else
        {
            this.score.text = score.ToString();
            this.score.gameObject.SetActive(true);
        }
        // The revive button appears only when an ad is ready.
        adReviveButton.SetActive(AdManager.instance.AdIsReady());
        menuButtonText.text = GameController.instance.lang.Translate("Leave Game");
        alpha.color = Definitions.m_FadedBlack;
        alpha.enabled = true;
        // The overlay starts at the faded black colour and tweens its alpha to 0.85 over 0.3
        // seconds.
        alpha.DOFade(0.85f, 0.3f);
        gameObject.SetActive(true);
    }

    private System.Collections.Generic.IEnumerator<float> _DoScore()
    {
        GameController.instance.sound.PlaySfx(Sfx.gameoverReward);
        score.gameObject.SetActive(true);
        // The reward appears half a second after the score, and each plays its own sound.
        yield return Timing.WaitForSeconds(0.5f);
        GameController.instance.sound.PlaySfx(Sfx.gameoverReward);
        reward.SetActive(true);
        rewardImage.transform.DOShakeScale(1.5f, 2f, 10, 90, true);
    }

    public void AdRevive()
    {
        // Revive runs as the ad's callback, so the player is revived only through it.
        AdManager.instance.ShowAdWithCallback(Revive);
    }

    void Revive()
    {
        GameController.instance.player.Resurrect();
        Hide();
    }

    public void ReturnToTown()
    {
        GameController.instance.player.ResurrectAtTown();
        Hide();
    }

}
