/*
 * Checks buying, selling and the premium store by scripting a solo run, trading, then leaving with
 * Drive.Leave so the inventory is saved. game.Inventory lists (assetId, quantity) pairs by slot,
 * with (-1, 0) for an empty slot. Asset 1 is coins and asset 3 is tokens here. Gems live in a
 * separate saved counter.
 */
using System.Linq;
using Xunit;

/// <summary>Jobs 7-9: selling, the shop, the premium store, and prices and currencies.</summary>
public class ShopTests
{
    /// <summary>
    /// Attacking next to the merchant, right of the spawn, or the house, left of it, opens that
    /// place's shop, and each offers its own goods.
    /// </summary>
    const string Merchant = Game.Solo + ";move Player(Clone) 2.5 0;click Attack;";
    const string House = Game.Solo + ";move Player(Clone) -2.5 0;click Attack;";

    [Fact]
    public void Selling()
    {
        var game = new Game().Hero("Bob", 0, (1, 25), (15, 15));
        // Pressing Slot_1 down and up shows the sell price. Dragging it onto SellSlot then
        // completes the sale.
        var s = Game.Screens(game.Play(Game.Solo + ";click Sell;click Slots/Slot_1 Down;click Slots/Slot_1 Up;screen;"
            + Drive.Drag("Slots/Slot_1", "SellSlot") + "click InventoryHUD/Close;" + Drive.Leave));
        Assert.Contains("SellPanel:\n        Price \"45 coins\"", s[1]);
        // 25 coins plus the 45 from the sale make 70, and the sold stack's slot reads (-1, 0).
        Assert.Equal(new[] { (1, 70), (-1, 0) }, game.Inventory().Take(2));
    }

    [Fact]
    public void Unsellable_items_and_sales_with_no_room_for_the_coins_are_refused()
    {
        var game = new Game().Hero("Bob", 0, (1, 25), (17, 1), (3, 2));
        game.Play(Game.Solo + ";click Sell;" + Drive.Drag("Slots/Slot_0", "SellSlot") + Drive.Drag("Slots/Slot_1", "SellSlot")
            + Drive.Drag("Slots/Slot_2", "SellSlot") + "click InventoryHUD/Close;" + Drive.Leave);
        // Splitting on the message and subtracting one counts its occurrences: one refusal for
        // each of the three drags.
        Assert.Equal(3, game.Output.Split("[message] Can't sell this").Length - 1);
        Assert.Equal(new[] { (1, 25), (17, 1), (3, 2) }, game.Inventory().Take(3));

        // Asset 8 plus 24 stacks of asset 14 fill every slot, so the sale is refused with no room
        // for its coins, and asset 8 stays in slot 0.
        game = new Game().Hero("Bob", 0, new[] { (8, 1) }.Concat(Enumerable.Repeat((14, 5), 24)).ToArray());
        game.Play(Game.Solo + ";click Sell;" + Drive.Drag("Slots/Slot_0", "SellSlot") + "click InventoryHUD/Close;" + Drive.Leave);
        Assert.Contains("[message] Inventory full", game.Output);
        Assert.Equal((8, 1), game.Inventory()[0]);
    }

    [Fact]
    public void Shop()
    {
        var game = new Game().Hero("Bob", 0, (1, 25), (3, 3));
        // Row 1 is the 20-coin sword: 25 coins drop to 5, and the sword takes the first empty
        // slot, index 2.
        var s = Game.Screens(game.Play(Merchant + "screen;click ShopRow(Clone)#1;click Buy;click InventoryHUD/Close;" + Drive.Leave));
        Assert.Contains("title \"Sword\"\n            cost \"20 coins\"", s[1]);
        Assert.Contains("title \"Bow\"\n            cost \"10 gems\"", s[1]);
        Assert.Contains("[message] Looted Sword", game.Output);
        Assert.Equal(new[] { (1, 5), (3, 3), (4, 1) }, game.Inventory().Take(3));

        game.Play(House + "screen;click ShopRow(Clone)#2;click Buy;click InventoryHUD/Close;" + Drive.Leave);
        Assert.Contains("title \"Helm\"\n            cost \"5 gems\"", game.Screen);   // the house sells its own
        Assert.Contains("title \"Shield\"\n            cost \"3 tokens\"", game.Screen);
        Assert.DoesNotContain("title \"Sword\"", game.Screen);
        // The 3-token shield uses the whole token stack in slot 1, which empties, and the shield
        // lands in slot 3.
        Assert.Equal(new[] { (1, 5), (-1, 0), (4, 1), (10, 1) }, game.Inventory().Take(4));

        game.Save("true", "character.es?tag=confirmhack");   // a confirmed cheater's token buy gives a coin
        game.Play(House + "click ShopRow(Clone)#2;click Buy;click InventoryHUD/Close;" + Drive.Leave);
        Assert.Contains("[analytics] HACK_TokenBuy {Item: Coin}", game.Output);
        // With the confirmhack flag set, the token buy logs a HACK_ event and adds a single coin,
        // taking 5 to 6.
        Assert.Equal((1, 6), game.Inventory()[0]);
    }

    [Fact]
    public void Prices_are_paid_in_coins_across_slots_gems_or_tokens_and_shortfalls_are_refused()
    {
        var game = new Game().Hero("Bob", 0, (1, 15), (14, 1), (1, 10), (3, 2));
        game.Save(12, "character.es?tag=gems");
        // Each item is bought twice: the first Buy succeeds and the second falls short. That gives
        // one shortfall message for coins, one for tokens and one for gems.
        game.Play(Merchant + "click ShopRow(Clone)#1;click Buy;click Buy;click ShopRow(Clone)#6;click Buy;click Buy;click InventoryHUD/Close;"
            + "click GemStore;click ItemsTab;click IapItem(Clone)#3;click Confirm;click Confirm;click IAPPanel/Close;" + Drive.Leave);
        // The 20-coin sword is paid from the two coin stacks, 15 and 10, leaving 5 coins in all.
        foreach (var m in new[] { "Not enough coins", "Not enough gems", "Not enough tokens" })
            Assert.Contains("[message] " + m, game.Output);
        Assert.Equal(new[] { (1, 5), (14, 1), (5, 1), (-1, 0), (4, 1), (16, 1), (-1, 0) }, game.Inventory().Take(7));
        // 12 gems less the 10-gem item leave 2.
        Assert.Equal(2, game.Load<int>("character.es?tag=gems"));
    }

    [Fact]
    public void A_full_inventory_costs_nothing()
    {
        // 100 coins and 24 swords fill every slot, so all four purchases, two in the shop and two
        // in the gem store, are refused.
        var game = new Game().Hero("Bob", 0, new[] { (1, 100) }.Concat(Enumerable.Repeat((4, 1), 24)).ToArray());
        game.Save(20, "character.es?tag=gems");
        game.Play(Merchant + "click ShopRow(Clone)#1;click Buy;click ShopRow(Clone)#6;click Buy;click InventoryHUD/Close;"
            + "click GemStore;click ItemsTab;click IapItem(Clone)#2;click Confirm;click HelmsTab;click IapEquipment(Clone);click Confirm;click IAPPanel/Close;" + Drive.Leave);
        Assert.Equal(4, game.Output.Split("[message] Inventory full").Length - 1);
        Assert.Equal((1, 100), game.Inventory()[0]);
        // Nothing was charged: coins stay at 100 and gems at 20.
        Assert.Equal(20, game.Load<int>("character.es?tag=gems"));
    }

    [Fact]
    public void Premium_store()
    {
        var game = new Game().Hero("Bob", 0, (1, 25));
        // The 100-gem product goes to billing, which declines it as unpaid. The Arrows item on the
        // Items tab is bought for coins.
        var s = Game.Screens(game.Play(Game.Solo + ";click GemStore;screen;click GemProduct(Clone)#1;click ItemsTab;click IapItem(Clone)#2;screen;click Confirm;"
            + "click IAPPanel/Close;screen;click Gems;screen;click IAPPanel/Close;" + Drive.Leave));
        Assert.Contains("desc \"100 gems\"", s[1]);
        Assert.Contains("price \"$4.99\"", s[1]);
        Assert.DoesNotContain("CardsPanel", s[1]);
        Assert.Contains("[purchase] gems_100 declined: unpaid", game.Output);
        Assert.Contains("Gems (button) \"0\"", s[3]);
        Assert.Contains("price \"10 coins\"", s[2]);
        Assert.Contains("confirmTitle \"Arrows\"", s[2]);
        Assert.DoesNotContain("IAPPanel", s[3]);
        Assert.Contains("GemsTab", s[4]);                  // the gem counter opens the gems only
        Assert.DoesNotContain("ItemsTab", s[4]);
        // 25 coins less the 10 paid leave 15, and the Arrows arrive as 50 of asset 7.
        Assert.Equal(new[] { (1, 15), (7, 50) }, game.Inventory().Take(2));
    }

    [Fact]
    public void Closing_the_premium_store_leaves_nothing_of_it_on_screen()
    {
        var game = new Game().Hero();
        game.Play(Game.Solo + ";click GemStore;click ItemsTab;click IapItem(Clone)#1;click IAPPanel/Close;screen");
        Assert.DoesNotContain("IAP:", game.Screen);
    }

    [Fact]
    public void Sale_promo_is_shown_its_deal_goes_to_billing_and_it_hides()
    {
        var game = new Game();
        var s = Game.Screens(game.Play("screen;click BuyDeal;click HideDeal;screen"));
        // The regex accepts 71 or 72 hours left.
        Assert.Matches("Deal: 1200 gems for \\$7\\.99, 7[12] hours left", s[1]);
        Assert.Contains("[purchase] gems_sale declined: unpaid", game.Output);
        Assert.DoesNotContain("SalePromo", s[2]);
    }
}
