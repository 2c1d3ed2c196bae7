/*
 * One item in the shop list, priced in gems, coins or a trade token. Init picks the currency from
 * the item asset, Buy shows item info and hands this row to the shop's buy button, and ConfirmBuy
 * sends the purchase to the matching method. Each method checks funds, then adds the item, and
 * takes payment only after the add succeeds, so a full inventory costs nothing.
 */
using UnityEngine;

using UnityEngine.UI;
using TMPro;

public class UI_ShopSellItem : MonoBehaviour {

	public Image image;
	public TextMeshProUGUI title;
	public TextMeshProUGUI cost;

	ItemAsset item;
	/// <summary>
	/// Set in Init when gemPrice is non-zero; ConfirmBuy tests it before tradeAsset.
	/// </summary>
	bool useGems;

	public GameObject selected;

	void Awake(){
		selected.SetActive (false);
	}

	public void Init(ItemAsset item){
		gameObject.SetActive (true);
		image.sprite = item.sprite;
		title.text = item.Title;

		// Any non-zero gem price wins over buyPrice, even if a trade asset is set.
		if (item.gemPrice != 0) {
			useGems = true;
			cost.text = Definitions.GemPrice(item.gemPrice);
		}else {
			useGems = false;
			cost.text = Definitions.PriceString(item.buyPrice);
			// Items with a trade asset keep buyPrice but show it as a token amount.
			if (item.tradeAsset != null) {
					image.sprite = item.sprite;
					cost.text = Definitions.TokenString(item.buyPrice);
			}
		} 
		this.item = item;
	}

	public void Disable(){
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Only shows the details; nothing is spent until ConfirmBuy runs.
	/// </summary>
	public void Buy(){				
		GameController.instance.sound.PlayClick ();
		GameController.instance.hud.itemInfo.Show (item);
		GameController.instance.hud.shop.ShowBuyButton (true, this);
	}

	public void ConfirmBuy(){		
		if (useGems) {
			GemBuy();
		} else if (item.tradeAsset == null) {
			CoinBuy();
		} else {
			TradeBuy();
		}
	}

	public void Selected(bool selected){
		this.selected.SetActive(selected);
	}

	void GemBuy(){
		if (GameController.instance.goods.Gems >= item.gemPrice) {
			if (GameController.instance.hud.inventory.AddToInventory (item, 1, false)) {
				GameController.instance.goods.RemoveGems(item.gemPrice);	
				// Only the gem path saves the game right after paying.
				GameController.instance.Save();
				MyAnalytics.LogGemExchange(item.title,GameController.instance.goods.Gems);
			} else {
				GameController.instance.hud.message.Show (Definitions.kInventoryFullText, true);	
			}			
		} else {
			GameController.instance.hud.message.Show (Definitions.kNotEnoughtGems, true);
		}
	}

	void CoinBuy(){
		// When fingHacker is set, the purchase is logged and the item is replaced with
		// coinCurrency before the checks below.
		if (GameController.fingHacker) {
			MyAnalytics.LogSuccess("hacker coin buy override");
			item = GameController.instance.coinCurrency;
		}
		// Coin purchases are paid in the item list's currency item, removed by count from the
		// inventory.
		if (GameController.instance.hud.inventory.HaveItems (GameController.instance.itemList.currency.id, item.buyPrice)) {
			if (GameController.instance.hud.inventory.AddToInventory(item, 1, false)) {				
				GameController.instance.hud.inventory.RemoveItems (GameController.instance.itemList.currency.id, item.buyPrice);
				GameController.instance.sound.PlaySfx(Sfx.sell);
				MyAnalytics.LogCoinBuy(item.title);
			} else {
				GameController.instance.hud.message.Show (Definitions.kInventoryFullText, true);
 			}
		} else {
			GameController.instance.hud.message.Show (Definitions.kNotEnoughtCoins, true);		
		}
	}

	void TradeBuy(){
		if (GameController.fingHacker) {
			MyAnalytics.LogSuccess("hacker survival coin buy override");
			item = GameController.instance.coinCurrency;
		}
		// Token purchases are paid with the item's trade asset instead of coins.
		if (GameController.instance.hud.inventory.HaveItems (item.tradeAsset.id, item.buyPrice)) {
			if (GameController.instance.hud.inventory.AddToInventory(item, 1, false)) {				
				GameController.instance.hud.inventory.RemoveItems (item.tradeAsset.id, item.buyPrice);
				GameController.instance.sound.PlaySfx(Sfx.sell);
				MyAnalytics.LogTokenBuy(item.title);
			} else {
				GameController.instance.hud.message.Show (Definitions.kInventoryFullText, true);
			}
		} else {
			GameController.instance.hud.message.Show (Definitions.kNotEnoughToken, true);		
		}
	}
}
