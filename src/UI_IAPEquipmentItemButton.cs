/*
 * Fills one equipment shop entry: it stores the same price and quantity fields as its base button,
 * so the inherited Purchase and confirm flow still works. It picks gem, token or coin pricing and
 * writes the item's stat bonuses into six labels.
 */
using UnityEngine;
using TMPro;

public class UI_IAPEquipmentItemButton : UI_IAPItemButton
{
    public TextMeshProUGUI hpText;
    public TextMeshProUGUI mpText;
    public TextMeshProUGUI staText;
    public TextMeshProUGUI atkText;
    public TextMeshProUGUI matkText;
    public TextMeshProUGUI defText;

    /// <summary>
    /// Replaces the base setup rather than extending it. The item title goes into desc instead of
    /// title, and no quantity label is written.
    /// </summary>
    public override void Init(ItemAsset item, int cost, int coinCost, int survivalCost, int quantity)
    {
        product = item;
        gemCost = cost;
        this.quantity = quantity;
        this.coinCost = coinCost;
        this.survivalCost = survivalCost;

        desc.text = item.Title;

        if (cost > 0)
        {
            price.text = Definitions.GemPrice(gemCost);
            gemBuy = true;
            survivalBuy = false;
        }
        else if(survivalCost > 0)
        {
            price.text = Definitions.TokenString(survivalCost);
            survivalBuy = true;
            gemBuy = false;
        }
        else
        {
            price.text = Definitions.PriceString(coinCost);
            gemBuy = false;
            survivalBuy = false;
        }

        image.sprite = product.sprite;

        hpText.text = Definitions.HpStr(item.extraHP);
        mpText.text = Definitions.MpStr(item.extraMP);
        staText.text = Definitions.StaminaStr(item.extraStam);
        atkText.text = Definitions.AtkStr(item.MeleeAttack);

        // Items with ammo show the ammo's MeleeAttack as their magic attack. All others show their
        // own extraMagicAtk.
        if (item.ammo != null)
        {
            matkText.text = Definitions.MAtkStr(item.ammo.MeleeAttack);
        }
        else
        {
            matkText.text = Definitions.MAtkStr(item.extraMagicAtk);
        }

        defText.text = Definitions.DefStr(item.extraDef);
	}
}
