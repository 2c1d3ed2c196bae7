/*
 * Each test plays whole runs of the game through Game, seeding a hero and sometimes a gem balance
 * in a fresh data folder, then checks the printed screens and the saves for gems, the gift
 * spinner, chests, loot drops and crafting. Game.Screens splits a run's output at each "screen"
 * command, so s[1] is the first screen printed and s[0] is what came before it. A second Play on
 * the same Game reuses the folder, so it tests what the first run saved.
 */
using System.Text.RegularExpressions;
using Xunit;

public class GoodsTests
{
    /// <summary>
    /// ES2 identifier of the gem balance, seeded before a run and read back after it.
    /// </summary>
    const string Gems = "character.es?tag=gems";

    [Fact]
    public void Gems_loaded_shown_spent_added_by_a_gem_drop_saved_and_reloaded()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save(20, Gems);
        // Three screens: at start (20 gems), after buying IapItem #1 and closing the store (18, so
        // that item cost 2), and after the hit at (-6, 3), where an ad is shown and a gem drop
        // lands (19).
        game.Play(Game.Solo + ";screen;click GemStore;click ItemsTab;click IapItem(Clone)#1;click Confirm;click IAPPanel/Close;screen;"
            + "move Player(Clone) -6 3;click Attack;wait 2;screen");
        var s = Game.Screens(game.Output);
        Assert.Contains("Gems (button) \"20\"", s[1]);
        Assert.Contains("Gems (button) \"18\"", s[2]);
        Assert.Contains("[ad] shown", game.Output);
        Assert.Contains("Gems (button) \"19\"", s[3]);
        Assert.Equal(19, game.Load<int>(Gems));
        // New run on the same folder: the saved 19 must reload, and the bought item must be in the
        // inventory.
        game.Play(Game.Solo + ";screen");
        Assert.Contains("Gems (button) \"19\"", game.Screen);
        Assert.Contains("itemImage [Healing Potion]", game.Screen);   // bought with gems, in the game
    }

    [Fact]
    public void A_loaded_gem_balance_over_10000_is_reset_and_flagged()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save(20000, Gems);
        game.Play(Game.Solo + ";screen;move Player(Clone) 9 3;click Attack;wait 3");
        // Screen runs from the last screen marker to the end of the output, so it also holds the
        // log of the hit that follows it.
        Assert.Contains("Gems (button) \"0\"", game.Screen);
        Assert.True(game.Exists("character.es?tag=confirmhack"));
        // A flagged player's chest gives one draw, and only a rare item.
        Assert.Contains("hacker locked chest override", game.Output);
        Assert.DoesNotContain("Looted Coin", game.Output);
        Assert.DoesNotContain("Looted Wood", game.Output);
    }

    [Fact]
    public void Gift_spinner_free_spin_once_a_day_prize_into_inventory_extra_spin_after_an_ad()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        // Screen 1 follows FreeSpin and shows the gifts and Spin, screen 2 follows one spin and
        // offers WatchAd without FreeSpin, and screen 3 follows the ad's extra spin, with WatchAd
        // gone.
        game.Play(Game.Solo + ";click FreeSpin;screen;click Spin;wait 10;screen;click WatchAd;click Spin;wait 10;screen");
        var s = Game.Screens(game.Output);
        Assert.Contains("Gift0 [", s[1]);
        Assert.Contains("Spin \"Spin\" (button)", s[1]);
        Assert.Contains("WatchAd \"Spin again (ad)\" (button)", s[2]);
        Assert.DoesNotContain("FreeSpin \"Free Spin\" (button)", s[2]);
        Assert.Contains("[ad] shown", game.Output);
        // Two Looted messages, one prize for each of the two spins.
        Assert.Equal(2, Moves.Count(game.Output, "[message] Looted"));
        Assert.DoesNotContain("WatchAd", s[3]);
        // A fresh run must not offer the free spin again, because it was used this run.
        game.Play(Game.Solo + ";screen");
        Assert.DoesNotContain("FreeSpin \"Free Spin\" (button)", game.Screen);
    }

    [Fact]
    public void Chests_open_with_their_key_or_say_what_they_need_or_open_by_a_hit()
    {
        var game = new Game().Hero("Bob", 0, (4, 1), (16, 1));
        // At (6, 3), a hit after Moves.Hold(0) shows "Need Key". After Moves.Hold(1), the slot
        // with the key, the chest opens as Chest and the key is gone by screen 2. At (9, 3), a
        // plain hit opens OldChest.
        game.Play(Game.Solo + ";move Player(Clone) 6 3;" + Moves.Hold(0) + ";click Attack;screen;" + Moves.Hold(1) + ";click Attack;wait 3;screen;"
            + "move Player(Clone) 9 3;click Attack;wait 3;screen");
        var s = Game.Screens(game.Output);
        Assert.Contains("Message(Clone) \"Need Key\"", s[1]);
        Assert.Contains("itemImage [Key]", s[1]);
        Assert.Contains("LockedChest {LockedChest: Chest}", game.Output);
        Assert.DoesNotContain("[Key]", s[2]);
        Assert.Contains("LockedChest {LockedChest: OldChest}", game.Output);
        Assert.True(Moves.Count(game.Output, "[message] Looted") >= 3);
    }

    [Fact]
    public void Loot_counts_a_key_chest_and_the_ad_chest_give_their_min_drop()
    {
        var game = new Game().Hero("Bob", 0, (16, 1));
        game.Play(Game.Solo + ";move Player(Clone) 6 3;" + Moves.Hold(0) + ";click Attack;wait 0.6;screen;move Player(Clone) -6 3;click Attack;wait 0.6;screen");
        var s = Game.Screens(game.Output);
        // "." does not match a newline, so each regex counts at most one Drop_ clone per line.
        // Here that means two drops whose printed position begins with 4 to 8, around the chest at
        // 6.
        Assert.Equal(2, Regex.Matches(s[1], "Drop_.*Clone\\)\\S* \\([4-8]").Count);
        // Three drops with a position from -4 to -8, around the ad chest at -6.
        Assert.Equal(3, Regex.Matches(s[2], "Drop_.*Clone\\)\\S* \\(-[4-8]").Count);
    }

    [Fact]
    public void Crafting_screens_recipe_materials_workbench_and_combine_with_recipe_books()
    {
        var game = new Game().Hero("Bob", 0, (4, 1), (14, 3));
        // The last four clicks are a drag spelled out by hand: the 3 wood in Slot_1 go into
        // CombineSlot0, then BookTier2 lists the recipe they fit.
        game.Play(Game.Solo + ";click Bag;click MenuItems/Crafting;click BowRecipe;screen;click Workbench;click WorkbenchSlot(Clone)#1;screen;"
            + "click InventoryHUD/Close;click Bag;click MenuItems/Combine;click Slots/Slot_1 Down;click CombineSlot0 Enter;click Slots/Slot_1 Up;click BookTier2;screen");
        var s = Game.Screens(game.Output);
        Assert.Contains("Material0 \"Wood - 3\"", s[1]);
        Assert.Contains("Material1 \"Arrows - 10\"", s[1]);
        Assert.Contains("title \"Shield\"", s[2]);
        Assert.Contains("title \"Bow\"", s[2]);
        Assert.Contains("Material0 \"Wood - 5\"", s[2]);
        Assert.Contains("Material1 \"Stone - 2\"", s[2]);
        Assert.Contains("CombineSlot0:\n          image [Wood]", s[3]);
        Assert.Contains("itemQuantity \"3\"", s[3]);
        Assert.Contains("bookRecipes \"Bow = Wood x3 + Arrows x10\"", s[3]);
    }
}
