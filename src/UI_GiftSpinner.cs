/*
 * Runs a prize wheel of twelve gift slots. Awake loads or seeds the time of the last free spin.
 * CheckForFreeSpin compares the server time, the local clock and that saved time to show or hide
 * the HUD free-spin button. Spin either spins at once or plays an ad first. DoSpin turns the wheel
 * in 30 degree steps that slow toward the end, then awards the landed gift from either the random
 * default set or a custom set given to ShowSpinWithItems.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UI_GiftSpinner : MonoBehaviour
{
    public Transform spinner;
    public Image alpha;
    public GameObject mainContainer;
    public ItemAsset[] gifts;
    public ItemAsset[] gifts1;
    public ItemAsset[] gifts2;
    public ItemAsset[] gifts3;
    public ItemAsset[] gifts4;
    public ItemAsset[] customGifts;
    public Transform[] giftContainers;
    public Image[] giftImages;
    /// <summary>
    /// Twelve slots at 30 degrees each make one full turn. Every gift array, giftImages and
    /// giftContainers must hold at least twelve entries.
    /// </summary>
    readonly int GIFTS = 12;
    readonly int degree = 30;
    public GameObject spinButton;
    public GameObject watchAdSpinButton;

    private int giftSet;

    bool defaultGifts = true;
    Vector3 rotate;
    int currentSpin;
    int spins;
    int prizeSlot;
    string freeSpinSave;
    bool logged;
    int spinCount;
    DateTime lastSpin;
    private bool canSpinAgain = true;

    /// <summary>
    /// These are the per-step delays for DoSpin, from fastest to slowest. They are kept as fields
    /// so that each step reuses a wait instead of creating a new one.
    /// </summary>
    WaitForSeconds fastSpin = new WaitForSeconds(0.025f);
    WaitForSeconds fastSpin2 = new WaitForSeconds(0.035f);
    WaitForSeconds fastSpin3 = new WaitForSeconds(0.045f);
    WaitForSeconds fastSpin4 = new WaitForSeconds(0.055f);
    WaitForSeconds fastSpin5 = new WaitForSeconds(0.065f);
    WaitForSeconds fastSpin6 = new WaitForSeconds(0.075f);
    WaitForSeconds fastSpin7 = new WaitForSeconds(0.1f);
    WaitForSeconds fastSpin8 = new WaitForSeconds(0.2f);

    Vector3 endZ = Vector3.zero;

    void Awake()
    {
        freeSpinSave = Definitions.m_CharacterSavePath + "&tag=freeSpin";
        watchAdSpinButton.SetActive(false);
        if (ES2.Exists(freeSpinSave))
        {
            lastSpin = Helpers.ConvertFromUnixTimestamp(ES2.Load<double>(freeSpinSave));
        }
        else
        {
            // With no saved time, the last spin is set to yesterday and saved, giving the daily
            // check a starting point.
            lastSpin = DateTime.Today.AddDays(-1);
            ES2.Save(Helpers.ConvertToUnixTimestamp(lastSpin), freeSpinSave);
        }
        mainContainer.SetActive(false);
    }

    void Start()
    {
        SwitchGifts();
    }

    public void CheckForFreeSpin()
    {
        // Without a server timestamp, no free spin is offered.
        if (!ServerCheck.UPDATED)
        {
            GameController.instance.hud.freeSpinButton.SetActive(false);
            return;
        }
        DateTime curr = Helpers.ConvertFromUnixTimestamp(ServerCheck.TS);
        // A local clock more than a day ahead of the server or more than four days behind it is
        // logged once per session and a flag is saved; no free spin is offered then.
        if (DateTime.UtcNow > curr.AddDays(1) || curr.AddDays(-4) > DateTime.UtcNow)
        {
            GameController.instance.hud.freeSpinButton.SetActive(false);
            if (!logged)
            {
                logged = true;
                MyAnalytics.LogFail("TIME HACKER", "Fail");
                ES2.Save(true, "ph.es");
            }
            return;
        }

        // OKSpin stores today's midnight, whatever the time of the spin, so the button returns
        // once UtcNow is more than a day past that midnight. Reaching this branch also re-arms the
        // ad-funded extra spin.
        if (lastSpin.AddDays(1) < DateTime.UtcNow)
        {
            canSpinAgain = true;
            GameController.instance.hud.freeSpinButton.SetActive(true);
        }
        else
        {
            GameController.instance.hud.freeSpinButton.SetActive(false);
        }
    }

    public void ShowSpinWithItems(ItemAsset[] items)
    {
        customGifts = items;
        defaultGifts = false;
        // items needs at least twelve entries. They are shown in wheel order, and prizeSlot later
        // indexes the same array.
        for (int i = 0; i < GIFTS; i++)
        {
            giftImages[i].sprite = items[i].sprite;
        }
        mainContainer.SetActive(true);
        GameController.instance.sound.PlaySpinShop();
    }

    void SwitchGifts()
    {
        // Random.Range with int bounds excludes 4, so one of the four cases below is always
        // picked.
        giftSet = Random.Range(0, 4);
        switch (giftSet)
        {
            case 0:
                gifts = gifts1;
                break;
            case 1:
                gifts = gifts2;
                break;
            case 2:
                gifts = gifts3;
                break;
            case 3:
                gifts = gifts4;
                break;
        }
    }

    public void ShowDefaultSpin()
    {
        defaultGifts = true;
        for (int i = 0; i < GIFTS; i++)
        {
            giftImages[i].sprite = gifts[i].sprite;
        }
        mainContainer.SetActive(true);
        GameController.instance.sound.PlaySpinShop();
    }

    public void Hide()
    {
        GameController.instance.sound.PlayClick();
        mainContainer.SetActive(false);
        if (GameController.instance.map.myCurrentZone == -1)
        {
            GameController.instance.sound.PlayTownMusic();
        }
        else if (GameController.instance.time.dayTime)
        {
            GameController.instance.sound.PlayDayMusic();
        }
        else
        {
            GameController.instance.sound.PlayNightMusic();
        }
    }

    public void Spin()
    {
        // A spin must wait for an ad when this session's clock was flagged, or from the fourth
        // spin since this component loaded, because spinCount is not saved.
        if (logged)
        {
            MyAnalytics.LogClick("TimerHackerSpin", "Click");
            AdManager.instance.ShowAdWithCallback(OKSpin);
        }
        else if (spinCount > 2)
        {   
            MyAnalytics.LogClick("TimerHackerSpin_DOESNTWORK", "Click");
            AdManager.instance.ShowAdWithCallback(OKSpin);
        }
        else
        {
            MyAnalytics.LogClick("FreeSpin", "Click");
            OKSpin();
        }

    }

    private void OKSpin()
    {
        spinCount++;
        GameController.instance.hud.freeSpinButton.SetActive(false);
        lastSpin = DateTime.Today;
        ES2.Save(Helpers.ConvertToUnixTimestamp(lastSpin), freeSpinSave);
        spinButton.SetActive(false);
        StartCoroutine(DoSpin());
    }

    public void WatchAdForSpin()
    {
        MyAnalytics.LogClick("SpinAgain_" + giftSet, "Click");
        // Clearing canSpinAgain withholds the extra spin until CheckForFreeSpin next finds a free
        // spin due.
        canSpinAgain = false;
        watchAdSpinButton.SetActive(false);
        AdManager.instance.ShowAdWithCallback(ShowSpinAgain);
    }

    void ShowSpinAgain()
    {
        // Only brings the spin button back after the ad.
        spinButton.SetActive(true);
    }

    IEnumerator DoSpin()
    {
        currentSpin = 0;
        rotate = Vector3.zero;
        // Example: 125 spins gives prizeSlot 125 % 12 = 5 and endZ.z = -150. The wheel turns 125 ×
        // 30 = 3750 degrees, which is 150 degrees past ten full turns. So the net turn always
        // equals prizeSlot × 30.
        spins = Random.Range(100, 150);
        prizeSlot = spins % GIFTS;
        endZ.z = prizeSlot * -degree;
        // For 125 spins, sixth is 20, so the delay changes at steps 50, 60, 80, 100, 110, 118 and
        // 123.
        int sixth = spins / 6;
        int slow1 = (int)(sixth * 2.5f);
        int slow2 = sixth * 3;
        int slow3 = sixth * 4;
        int slow4 = sixth * 5;
        int slow5 = (int)(sixth * 5.5f);
        int prelast = spins - 7;
        int last = spins - 2;
        while (currentSpin < spins)
        {
            currentSpin++;
            rotate.z += degree;
            if (currentSpin < slow1)
            {
                yield return fastSpin;
            }
            else if (currentSpin < slow2)
            {
                yield return fastSpin2;
            }
            else if (currentSpin < slow3)
            {
                yield return fastSpin3;
            }
            else if (currentSpin < slow4)
            {
                yield return fastSpin4;
            }
            else if (currentSpin < slow5)
            {
                yield return fastSpin5;
            }
            else if (currentSpin < prelast)
            {
                yield return fastSpin6;
            }
            else if (currentSpin < last)
            {
                yield return fastSpin7;
            }
            else
            {
                yield return fastSpin8;
            }
            GameController.instance.sound.PlaySfx(Sfx.spinner);
            spinner.DOLocalRotate(rotate, 0.05f);
        }
        GameController.instance.sound.PlaySfx(Sfx.spinDone);
        // Each gift container is set to the negative of the wheel's net turn.
        for (int i = 0; i < giftContainers.Length; i++)
        {
            giftContainers[i].DOLocalRotate(endZ, 0.05f);
        }
        yield return fastSpin7;
        giftContainers[prizeSlot].DOShakeScale(2f, 0.5f, 10, 90, true);
        // The reward comes from the same array the images were drawn from, chosen by defaultGifts.
        if (defaultGifts)
        {
           GameController.instance.sound.PlaySfx(gifts[prizeSlot].lootSound);

            GameController.instance.hud.inventory.AddToInventory(gifts[prizeSlot], gifts[prizeSlot].Quantity, false);
        }
        else
        {   
            GameController.instance.sound.PlaySfx(customGifts[prizeSlot].lootSound);
            GameController.instance.hud.inventory.AddToInventory(customGifts[prizeSlot], customGifts[prizeSlot].Quantity, false);
        }
        ShowWatchAdSpin();
    }

    void ShowWatchAdSpin()
    {
        // The extra spin is offered only if an ad is ready and no extra spin has been taken since
        // the last free spin came due.
        if (canSpinAgain && AdManager.instance.AdIsReady())
        {   
            watchAdSpinButton.SetActive(true);
        }
    }

}
