/*
 * Runs the in-game shop window. It builds buttons for four lists of items, each with gem, coin and
 * survival costs and a quantity, adds one button per store product through InitIAP, and switches
 * between the gems, cards, helm, armor and items panels. ShowConfirm fills the shared confirm
 * panel with an item's stats and binds the confirm button to the action it is given. Switching to
 * a non-gem panel calls ResetConfirm, which clears that binding and disables the button. Hide
 * returns the window to the gems panel with all category buttons visible.
 */
using System;
using DG.Tweening;
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class UI_IAP : MonoBehaviour
{

    public GameObject mainContainer;
    public Transform list;
    public Image alpha;
    public GameObject prefab;
    public GameObject gemsPanel;
    public GameObject cardsPanel;
    public GameObject helmPanel;
    public GameObject armorPanel;
    public GameObject itemsPanel;
    public GameObject gemButton;
    public GameObject cardButton;
    public GameObject helmButton;
    public GameObject armorButton;
    public GameObject itemButton;
    public GameObject confirmPanel;
    public TextMeshProUGUI confirmTitle;
    public TextMeshProUGUI confirmDesc;
    public Button confirmButton;
    public TextMeshProUGUI confirmStats_Dmg;
    public TextMeshProUGUI confirmStats_Def;
    public TextMeshProUGUI confirmStats_MATk;
    public TextMeshProUGUI confirmStats_Hp;
    public TextMeshProUGUI confirmStats_Mp;
    public TextMeshProUGUI confirmStats_Sta;
    public IAPItemAssetList itemiap;
    public GameObject itemiapPrefab;
    public Transform itemiapList;
    public IAPItemAssetList equipItemiap;
    public GameObject equipItemiapPrefab;
    public Transform equipItemiapList;
    public IAPItemAssetList helmItemiap;
    public GameObject helmItemiapPrefab;
    public Transform helmItemiapList;
    public IAPItemAssetList armorItemiap;
    public GameObject armorItemiapPrefab;
    public Transform armorItemiapList;    
    IAPItemAsset currentIAP;
    UnityEngine.Events.UnityAction callback;
    /// <summary>
    /// Holds every item button from all four lists, in list order, so ShowConfirm can clear each
    /// highlight.
    /// </summary>
    UI_IAPItemButton[] iapItems;

    void Start()
    {
        SetupItemIap();
        // Hides without a click sound so startup stays silent.
        Hide(false);
    }

    void SetupItemIap()
    {
        // One array holds the buttons from all four lists, and p keeps counting across the loops.
        // Example: lists of 3, 4, 2 and 2 fill indices 0–2, 3–6, 7–8 and 9–10.
        iapItems = new UI_IAPItemButton[itemiap.iap.Count + equipItemiap.iap.Count + helmItemiap.iap.Count + armorItemiap.iap.Count];
        int p = 0;
        for (int i = 0; i < itemiap.iap.Count; i++)
        {
            GameObject obj = Instantiate(itemiapPrefab);
            obj.transform.SetParent(itemiapList, false);
            iapItems[p] = obj.GetComponent<UI_IAPItemButton>();
            iapItems[p].Init(itemiap.iap[i].item, itemiap.iap[i].gemCost, itemiap.iap[i].coinCost, itemiap.iap[i].survivalCost, itemiap.iap[i].quantity);
            p++;
        }
        for (int i = 0; i < equipItemiap.iap.Count; i++)
        {
            GameObject obj = Instantiate(equipItemiapPrefab);
            obj.transform.SetParent(equipItemiapList, false);
            iapItems[p] = obj.GetComponent<UI_IAPItemButton>();
            iapItems[p].Init(equipItemiap.iap[i].item, equipItemiap.iap[i].gemCost, equipItemiap.iap[i].coinCost, equipItemiap.iap[i].survivalCost, equipItemiap.iap[i].quantity);
            p++;
        }
        for (int i = 0; i < helmItemiap.iap.Count; i++)
        {
            GameObject obj = Instantiate(equipItemiapPrefab);
            obj.transform.SetParent(helmItemiapList, false);
            iapItems[p] = obj.GetComponent<UI_IAPItemButton>();
            iapItems[p].Init(helmItemiap.iap[i].item, helmItemiap.iap[i].gemCost, helmItemiap.iap[i].coinCost, helmItemiap.iap[i].survivalCost, helmItemiap.iap[i].quantity);
            p++;
        }
        for (int i = 0; i < armorItemiap.iap.Count; i++)
        {
            GameObject obj = Instantiate(equipItemiapPrefab);
            obj.transform.SetParent(armorItemiapList, false);
            iapItems[p] = obj.GetComponent<UI_IAPItemButton>();
            iapItems[p].Init(armorItemiap.iap[i].item, armorItemiap.iap[i].gemCost, armorItemiap.iap[i].coinCost, armorItemiap.iap[i].survivalCost, armorItemiap.iap[i].quantity);
            p++;
        }
    }

    public void Show()
    {
        // Show works as a toggle: a second call while the window is open closes it.
        if (mainContainer.activeInHierarchy)
        {
            Hide(true);
            return;
        }
        MyAnalytics.LogClick("ShowIAP", "Click");
        GameController.instance.sound.PlayClick();
        alpha.color = Definitions.m_FadedBlack;
        alpha.enabled = true;
        alpha.DOFade(0.85f, 0.3f);
        mainContainer.SetActive(true);
    }

    public void Hide(bool sound = true)
    {
        if (sound)
        {
            GameController.instance.sound.PlayClick();
        }
        alpha.enabled = false;
        mainContainer.SetActive(false);
        // Resets to the gems panel without a sound, so the next Show opens on gems.
        ShowGems(false);
        gemButton.SetActive(true);
        cardButton.SetActive(true);
        itemButton.SetActive(true);
        helmButton.SetActive(true);
        armorButton.SetActive(true);
    }

    /// <summary>
    /// Leaves only the gems category button. The next Hide shows the others again.
    /// </summary>
    public void GemsOnly()
    {
        gemButton.SetActive(true);
        cardButton.SetActive(false);
        itemButton.SetActive(false);
        helmButton.SetActive(false);
        armorButton.SetActive(false);
    }

    /// <summary>
    /// Adds one store product button to the list. The index selects its gem artwork in
    /// UI_IAPButton.
    /// </summary>
    public void InitIAP(Product product, string id, int index)
    {
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(list, false);
        UI_IAPButton iapButton = obj.GetComponent<UI_IAPButton>();
        iapButton.Init(product, id, index);
    }

    public void ShowGems(bool sound = true)
    {
        if (sound)
        {
            GameController.instance.sound.PlayClick();
        }
        gemsPanel.SetActive(true);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        // The gems panel has no confirm step, so the confirm panel is hidden.
        confirmPanel.SetActive(false);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
    }

    public void ShowCards()
    {
        MyAnalytics.LogClick("ShowIAPEquipItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(true);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        // Clears any item picked in another panel, so its purchase can't be confirmed from this
        // one.
        ResetConfirm();
    }

    public void ShowArmor()
    {
        MyAnalytics.LogClick("ShowIAPArmorItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(true);
        ResetConfirm();
    }

    public void ShowHelm()
    {
        MyAnalytics.LogClick("ShowIAPHelmItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(true);
        armorPanel.SetActive(false);
        ResetConfirm();
    }

    public void ShowItems()
    {
        ResetConfirm();
        MyAnalytics.LogClick("ShowIAPItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(true);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
    }

    private void ResetConfirm()
    {
        // Removing the listeners and disabling the button leaves nothing to fire until ShowConfirm
        // binds a new action.
        confirmButton.onClick.RemoveAllListeners();
        confirmTitle.text = string.Empty;
        confirmDesc.text = string.Empty;
        confirmStats_Hp.text = Definitions.HpStr(0);
        confirmStats_Mp.text = Definitions.MpStr(0);
        confirmStats_Sta.text = Definitions.StaminaStr(0);
        confirmStats_Dmg.text = Definitions.AtkStr(0);
        confirmStats_MATk.text = Definitions.MAtkStr(0);
        confirmStats_Def.text = Definitions.DefStr(0);
        confirmButton.interactable = false;
    }

    public void ShowConfirm(ItemAsset item, Action callback)
    {
        // Turns off the highlight on every item button. The chosen button is not re-highlighted
        // here.
        for (int i = 0; i < iapItems.Length; i++)
        {
            iapItems[i].bg.SetActive(false);
        }
        confirmButton.interactable = true;
        confirmTitle.text = item.Title;
        confirmDesc.text = item.Desc;
        confirmStats_Hp.text = Definitions.HpStr(item.extraHP);
        confirmStats_Mp.text = Definitions.MpStr(item.extraMP);
        confirmStats_Sta.text = Definitions.StaminaStr(item.extraStam);
        confirmStats_Dmg.text = Definitions.AtkStr(item.extraAtk);
        // For items with ammo, the magic attack line shows the ammo's damage instead of
        // extraMagicAtk.
        if (item.ammo != null)
        {
            confirmStats_MATk.text = Definitions.MAtkStr(item.ammo.Damage);
        }
        else
        {
            confirmStats_MATk.text = Definitions.MAtkStr(item.extraMagicAtk);
        }
        confirmStats_Def.text = Definitions.DefStr(item.extraDef);
        // Clearing old listeners first means one click runs only the latest action.
        confirmButton.onClick.RemoveAllListeners();
        // The Action is wrapped in a UnityAction because Button.onClick listeners take that type.
        this.callback = () =>
        {
            {
                callback();
            }
        };
        confirmButton.onClick.AddListener(this.callback);
    }

}
