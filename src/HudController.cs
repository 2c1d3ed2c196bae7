/*
 * Holds references to the HUD panels and shows or hides them in response to button handlers and
 * game events. Most inventory screens open through ShowInventory, which hides every sub-panel and
 * toggles between the game HUD and the inventory HUD. Callers then show the panel they want.
 * Transition covers the screen with a faded image while a callback runs.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HudController : MonoBehaviour
{
    public InventoryManager inventory;
    public UI_Bar stamina;
    public UI_Bar hp;
    public UI_Bar mp;
    public UI_Menu menu;
    public GameObject gameUI;
    public UI_CharacterCreate characterCreate;
    public UI_YesNoPrompt yesNoPrompt;
    public GameObject gameHUD;
    public GameObject inventoryHUD;
    public CraftingManager crafting;
    public UI_YesNoPrompt quitPrompt;
    public UI_Message message;
    public UI_CharacterInfo charInfo;
    public UI_Gameover gameover;
    public Image flash;
    public UI_Clock clock;
    public GameObject loading;
    public GameObject menuItems;
    public Image transition;
    public Storage storage;
    public CombineController combine;
    public UI_Status status;
    public UI_Teleporting teleport;
    public UI_SellScreen sellScreen;
    public ShopController shop;
    public UI_Conversation conversation;
    public UI_ItemInfo itemInfo;
    public UI_ItemInfo craftInfo;
    public UI_Gems uiGems;
    public UI_IAP uiIap;
    public UI_Chat chat;
    public UI_GiftSpinner giftSpinner;
    public GameObject freeSpinButton;
    public UI_Options options;
    public GameObject disconnectButton;
    public UI_DeathCountDown deathCountDown;
    public WorkBenchCraftingManager workbench;
    public ActionButton attackButton;
    public RectTransform canvasRect;
    public PlayerIndicatorController playerIndicator;
    public SalePromo salePromo;
    public GameObject suicideButton;

    void Awake()
    {
        // For aspect ratios strictly between 1.3 and 1.4, such as 4:3 at about 1.333, the
        // reference resolution becomes 800 by 670; 16:9, at about 1.78, keeps the scene value.
        if (Camera.main.aspect < 1.4f && Camera.main.aspect > 1.3f)
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(800, 670);

        // Startup state is the main menu: menu and game UI are active, while the game HUD,
        // inventory, loading screen, overlay and popups are hidden.
        menu.gameObject.SetActive(true);
        gameUI.SetActive(true);
        gameHUD.SetActive(false);
        inventoryHUD.SetActive(false);
        loading.SetActive(false);
        transition.gameObject.SetActive(false);
        teleport.Hide(false);
        shop.Hide();
        conversation.Hide();
        freeSpinButton.SetActive(false);
        disconnectButton.SetActive(false);
    }

    /// <summary>
    /// The show argument is ignored, and whether the inventory HUD is already active decides open
    /// or close. Sub-panels are hidden first and character info shown, so either way the view
    /// resets to character info.
    /// </summary>
    public void ShowInventory(bool show)
    {
        GameController.instance.sound.PlayClick();
        GameController.instance.player.StopMoving();
        sellScreen.Hide();
        storage.Hide();
        crafting.Hide();
        charInfo.Show();
        combine.Hide();
        shop.Hide();
        combine.HideRecipeList();
        workbench.Hide();

        if (inventoryHUD.activeInHierarchy)
        {
            gameHUD.SetActive(true);
            inventoryHUD.SetActive(false);
            inventory.Close();
        }
        else
        {
            menuItems.SetActive(true);
            gameHUD.SetActive(false);
            inventoryHUD.SetActive(true);
        }
    }

    /// <summary>
    /// Because ShowInventory toggles, calling this or the other inventory screens while the
    /// inventory is already open first closes the inventory HUD.
    /// </summary>
    public void ShowSell()
    {
        ShowInventory(true);
        charInfo.Hide();
        sellScreen.Show();
        menuItems.SetActive(false);
    }

    public void ShowShop(ItemAsset[] items)
    {
        ShowInventory(true);
        shop.Show(items);
    }

    public void ShowStorage()
    {
        ShowInventory(true);
        menuItems.SetActive(false);
        charInfo.Hide();
        storage.Show();
    }

    /// <summary>
    /// Tab handlers hide the other tab panels before showing their own; the menuItems tabs stay
    /// visible for character info and combine but not for crafting.
    /// </summary>
    public void ShowCharacterInfo()
    {
        GameController.instance.sound.PlayClick();
        crafting.Hide();
        storage.Hide();
        combine.Hide();
        menuItems.SetActive(true);
        sellScreen.Hide();
        charInfo.Show();
    }

    public void ShowCrafting()
    {
        GameController.instance.sound.PlayClick();
        charInfo.Hide();
        storage.Hide();
        combine.Hide();
        menuItems.SetActive(false);
        sellScreen.Hide();
        crafting.Show();
    }

    public void ShowCombine()
    {
        GameController.instance.sound.PlayClick();
        crafting.Hide();
        charInfo.Hide();
        storage.Hide();
        menuItems.SetActive(true);
        sellScreen.Hide();
        combine.Show();
    }

    public void ShowOptions()
    {
        GameController.instance.sound.PlayClick();
        options.Open(0.05f);
    }

    /// <summary>
    /// Opens through the inventory toggle, then replaces character info with the given workbench
    /// recipe list.
    /// </summary>
    public void ShowWorkBenchCrafting(CraftingRecipeList list)
    {
        GameController.instance.hud.ShowInventory(true);
        GameController.instance.sound.PlayClick();
        menuItems.SetActive(false);
        charInfo.Hide();
        workbench.Show(list);
    }

    public void StartGame()
    {
        gameHUD.SetActive(true);
        menu.gameObject.SetActive(false);
    }

    public void ShowGameover(bool show, int zone, int score = 0, bool survival = false)
    {
        // When show is false, the zone, score and survival values are ignored.
        if (show)
            gameover.Show(score, zone, survival);
        else
            gameover.Hide();
    }

    public void ShowComboBook(CombineTier tier)
    {
        combine.ShowRecipeList(tier);
    }

    public void ShowQuit()
    {
        GameController.instance.sound.PlayClick();

        // Toggles by the prompt's active state, so one button both opens and closes it.
        if (quitPrompt.gameObject.activeInHierarchy)
        {
            quitPrompt.Close(0.05f);
        }
        else
        {
            quitPrompt.Open(0.05f);
        }
    }

    public void ReturnToMenu()
    {
        gameover.Hide();
        gameHUD.SetActive(false);
        menu.gameObject.SetActive(true);
        menu.MainMenu();
        GameController.instance.Reset();
    }

    /// <summary>
    /// The overlay fades to full opacity over 0.35 seconds, the callback runs while the screen is
    /// covered, then it fades out over 0.35 seconds and is deactivated, about 0.7 seconds in total.
    /// </summary>
    public void Transition(Action callback)
    {
        transition.gameObject.SetActive(true);
        transition.DOFade(1, 0.35f).OnComplete(() =>
        {
            callback();
            transition.DOFade(0, 0.35f).OnComplete(DisableTransition);
        });
    }

    private void DisableTransition()
    {
        transition.gameObject.SetActive(false);
    }

    public void ToggleIAP()
    {
        uiIap.Show();
    }

    public void ShowGemIAPOnly()
    {
        uiIap.Show();
        uiIap.GemsOnly();
    }

    public void ShowFreeGiftSpin()
    {
        GameController.instance.sound.PlayClick();
        giftSpinner.ShowDefaultSpin();
    }

    /// <summary>
    /// The body is empty, so calling this leaves the disconnect button unchanged.
    /// </summary>
    public void ShowDisconnectButton(bool show)
    {
    }

    public void LeaveGame()
    {
        yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Leave Game?"), ToMenu, GameController.instance.lang.Translate("Yes"), null, GameController.instance.lang.Translate("No"));
    }

    /// <summary>
    /// A survival zone is saved only in offline mode. The game state is saved and the menu restored
    /// before the network manager disconnects.
    /// </summary>
    void ToMenu()
    {
        if (PhotonNetwork.offlineMode && GameController.instance.map.InSurvivalZone)
            GameController.instance.map.CurrentZone.Save();

        MyAnalytics.LogClick("Leave Game", "Click");

        GameController.instance.Save();
        ReturnToMenu();
        GameController.instance.networkManager.Disconnect();
    }
}
