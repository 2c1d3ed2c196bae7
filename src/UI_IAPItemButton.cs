/*
 * A shop entry button that holds an item, a quantity and a price in gems, survival tokens or
 * coins, and runs a confirm-then-buy flow. Init stores the state and picks the price mode.
 * Purchase opens the shared confirm dialog with ConfirmPurchase as its callback. ConfirmPurchase
 * checks the balance and the inventory room and adds the items; each branch deducts currency only
 * after the add succeeds. Init must run before Purchase, because product and the price flags are
 * read when the user confirms.
 */
using UnityEngine;
using TMPro;

public class UI_IAPItemButton : MonoBehaviour
{
    public UnityEngine.UI.Image image;
    public GameObject bg;
    public TextMeshProUGUI price;
    public TextMeshProUGUI desc;
    public TextMeshProUGUI title;
    /// <summary>
    /// Set by Init and read later in ConfirmPurchase, when the dialog calls back, not when the
    /// button is clicked.
    /// </summary>
    protected ItemAsset product;
    protected int gemCost;
    protected int quantity;
    protected int coinCost;
    protected int survivalCost;

    /// <summary>
    /// At most one of these is true. When both are false, the coin price applies.
    /// </summary>
    protected bool gemBuy;
    protected bool survivalBuy;

    public virtual void Init(ItemAsset item, int cost, int coinCost, int survivalCost, int quantity)
    {
        product = item;
        gemCost = cost;
        this.quantity = quantity;
        this.coinCost = coinCost;
        this.survivalCost = survivalCost;

        title.text = item.Title;
        desc.text = "X " + quantity;

        // Price precedence is gems, then tokens, then coins. For example, cost 5 with coinCost 100
        // sells for 5 gems and the coin price is never used.
        if(cost > 0)
        {
            price.text = Definitions.GemPrice(gemCost);
            gemBuy = true;
            survivalBuy = false;
        }
        else if(survivalCost > 0)
        {
            price.text = Definitions.TokenString(survivalCost);
            gemBuy = false;
            survivalBuy = true;
        }
        else
        {
            price.text = Definitions.PriceString(coinCost);
            gemBuy = false;
            survivalBuy = false;
        }

        image.sprite = product.sprite;
    }

    /// <summary>
    /// Only opens the confirmation dialog. Nothing is charged until the dialog calls
    /// ConfirmPurchase.
    /// </summary>
    public void Purchase()
    {
        GameController.instance.sound.PlayClick();
        GameController.instance.hud.uiIap.ShowConfirm(product, ConfirmPurchase);
        bg.SetActive(true);
    }

    void ConfirmPurchase()
    {
        if(gemBuy)
        {
            if (GameController.instance.goods.Gems >= gemCost)
            {
                // Items with an ammoLookup need more than two empty slots; the add below also
                // places 100 of that ammo. All other items need more than one.
                bool slots = true;
                if(product.ammoLookup != null)
                {
                    slots = GameController.instance.hud.inventory.EmptySlotsOver(2);
                }
                else
                {
                    slots = GameController.instance.hud.inventory.EmptySlotsOver(1);
                }

                if (slots)
                {
                    // Gems are removed only after the add succeeds, so a full inventory costs the
                    // player nothing.
                    if (GameController.instance.hud.inventory.AddToInventory(product, quantity))
                    {
                        GameController.instance.hud.inventory.AddToInventory(product.ammoLookup, 100);
                        GameController.instance.goods.RemoveGems(gemCost);
                        MyAnalytics.LogGemExchange(product.title, GameController.instance.goods.Gems);
                    }
                    else
                    {
                        GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                        GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                    }
                }
                else
                {
                    GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                }
            }
            else
            {
                GameController.instance.hud.message.Show(Definitions.kNotEnoughtGems);
                GameController.instance.sound.PlayClick();
                // Opens the gem shop so the player can top up after the message.
                GameController.instance.hud.uiIap.ShowGems(true);
            }
        }
        else if (survivalBuy)
        {
            // Tokens are inventory items with the survivalCurrency id, so both the balance check
            // and the charge go through the inventory.
            if(GameController.instance.hud.inventory.HaveItems(GameController.instance.survivalCurrency.id, survivalCost))
            {
                if (GameController.instance.hud.inventory.AddToInventory(product, quantity))
                {
                    GameController.instance.hud.inventory.RemoveItems(GameController.instance.survivalCurrency.id, survivalCost);
                    MyAnalytics.LogTokenBuy(product.title);
                }
                else
                {
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                    GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                }
            }
            else
            {
                GameController.instance.hud.message.Show(Definitions.kNotEnoughToken);
                GameController.instance.sound.PlayClick();
            }
        }
        else//Coin
        {
            // When the fingHacker flag is set, the coin price becomes 9999999 before the balance
            // check. The field keeps that value for later confirms from this button.
            if(GameController.fingHacker)
            {
                coinCost = 9999999;
            }
            // Coins are also inventory items. The add is tried before the removal, so a failed add
            // leaves the coins untouched.
            if(GameController.instance.hud.inventory.HaveItems(GameController.instance.coinCurrency.id, coinCost))
            {
                if (GameController.instance.hud.inventory.AddToInventory(product, quantity))
                {
                    GameController.instance.hud.inventory.RemoveItems(GameController.instance.coinCurrency.id, coinCost);
                    MyAnalytics.LogCoinBuy(product.title);
                }
                else
                {
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                    GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                }
            }
            else
            {
                GameController.instance.hud.message.Show(Definitions.kNotEnoughtCoins);
                GameController.instance.sound.PlayClick();
            }
        }
    }
}
