/*
 * These tests play runs through Game and the Drive phrases, then check the saved bag of player
 * slot 0 (game.Inventory() gives one (item id, quantity) per slot, -1 and 0 when empty), the
 * storage and equipment saves, and the printed screens. Many runs end with Drive.Leave before the
 * saves are read. Several tests chain a second Play on the same folder to check what the first run
 * saved.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Jobs 4-6: inventory, equipment, storage, and the rules they rest on.</summary>
public class InventoryTests
{
    /// <summary>
    /// Starts a solo game and opens the bag; the phrase ends with ";", so further commands can
    /// follow directly.
    /// </summary>
    const string Bag = Game.Solo + ";click Bag;";

    [Fact]
    public void Inventory()
    {
        var game = new Game().Hero("Bob", 0, (14, 10), (14, 5), (4, 1));
        // Hotkey 2 over the UI equips the sword in slot 2. Hotkey 0 with the pointer on the world
        // drops slot 0's 10 wood. Walking to (1, 0.9) picks them up again into slot 1, which
        // already holds 5.
        game.Play(Game.Solo + ";click HotKeys/Slot_2 Down;click HotKeys/Slot_2 Up;pointer world;click HotKeys/Slot_0 Down;click HotKeys/Slot_0 Up;pointer ui;"
            + "wait 2;move Player(Clone) 1 0.9;wait 1;click Bag;click Slots/Slot_1 Down;click Slots/Slot_1 Up;screen;click InventoryHUD/Close;" + Drive.Leave);
        Assert.Contains("Equip {Equip: Sword}", game.Output);        // hotkey selects the weapon
        Assert.Contains("[message] Looted Wood", game.Output);        // dropped into the world, picked up
        Assert.Contains("Slot_1:\n        itemImage [Wood]\n        itemQuantity \"15\"", game.Screen);
        Assert.Contains("desc \"Wood description\"", game.Screen);   // item info
        // Slot 0 is left empty by the drop, and slot 1 holds 5 + 10 = 15.
        Assert.Equal(new[] { (-1, 0), (14, 15), (4, 1) }, game.Inventory().Take(3));
        // A held hotkey used up before its release drops nothing.
        game = new Game().Hero("Bob", 0, (10008, 1));
        // Attack uses up the single item held on hotkey 0 before the hotkey is released over the
        // world, so the release finds nothing to drop.
        game.Play(Game.Solo + ";click HotKeys/Slot_0 Down;click Attack;pointer world;click HotKeys/Slot_0 Up");
        Assert.Contains("[message] Can't drop this", game.Output);
        Assert.DoesNotContain("Exception", game.Output);
    }

    [Fact]
    public void Dragging_merges_stacks_that_fit_and_swaps_the_rest()
    {
        var game = new Game().Hero("Bob", 0, (14, 95), (14, 10), (14, 4), (4, 1), (10008, 3));
        // Trace: 95 + 10 does not fit one stack, so slots 0 and 1 swap. Then 4 + 10 = 14 merges
        // into slot 0. The sword swaps with the 95 wood, putting it in slot 3. Last, the 14 wood
        // swap with the potion held in slot 4.
        game.Play(Game.Solo + ";" + Moves.Hold(4) + ";click Bag;" + Drive.Drag("Slots/Slot_0", "Slots/Slot_1") + Drive.Drag("Slots/Slot_2", "Slots/Slot_0")
            + Drive.Drag("Slots/Slot_3", "Slots/Slot_1") + Drive.Drag("Slots/Slot_0", "Slots/Slot_4") + "click InventoryHUD/Close;click Attack;" + Drive.Leave);
        // The wood dropped on the wielded potion's slot is wielded: no potion cast from it.
        Assert.Equal(new[] { (10008, 3), (4, 1), (-1, 0), (14, 95), (14, 14) }, game.Inventory().Take(5));
    }

    [Fact]
    public void A_pickup_that_overflows_its_stack_takes_a_new_slot_and_a_full_inventory_leaves_it()
    {
        var drop = "pointer world;click HotKeys/Slot_0 Down;click HotKeys/Slot_0 Up;pointer ui;";
        var game = new Game().Hero("Bob", 0, (14, 10), (14, 95));
        game.Play(Game.Solo + ";" + drop + "wait 2;move Player(Clone) 1 0.9;wait 1;click Bag;click InventoryHUD/Close;" + Drive.Leave);
        // 95 + 10 overflows slot 1's stack, so the 10 picked-up wood take the first free slot,
        // slot 0, which the drop had emptied.
        Assert.Equal(new[] { (14, 10), (14, 95) }, game.Inventory().Take(2));

        var full = new[] { (14, 10), (15, 15) }.Concat(Enumerable.Repeat((4, 1), 23)).ToArray();
        // After the wood is dropped, Split1 moves one of slot 1's items into the freed slot 0, so
        // the bag is full again before the player walks over the drop.
        var fillAndWalkOver = drop + "click Bag;click Slots/Slot_1 Down;click Slots/Slot_1 Up;click Split1;click InventoryHUD/Close;wait 2;move Player(Clone) 1 0.9;wait 1;";
        game = new Game().Hero("Bob", 0, full);
        game.Play(Game.Solo + ";" + fillAndWalkOver + "screen");
        Assert.Contains("[message] Inventory full", game.Output);
        Assert.Contains("drop Wood", game.Screen);
        Assert.DoesNotContain("Looted Wood", game.Output);
        // Online, the host that has no room hands the drop back to every player.
        game = new Game().Hero("Bob", 0, full);
        // Player u2 is moved to (-20, 0), away from the drop, so only the host with the full bag
        // reaches it.
        game.Play(NetworkTests.Online + "click CreatePrivate;wait 1;peer join u2 Ann 1;wait 1.5;click StartGame;wait 2;move Player(u2) -20 0;" + fillAndWalkOver);
        Assert.Contains("[rpc to others] Drop_Wood(Clone).RpcEnableCollider()", game.Output);
    }

    [Fact]
    public void Splitting_takes_1_10_or_100_from_the_selected_stack_into_a_free_slot()
    {
        var game = new Game().Hero("Bob", 0, (14, 99), (1, 150));
        // The first Split1 has no selection. Of slot 1's 150, Split100, Split10 and Split1 move
        // 100, 10 and 1 into slots 2 to 4, leaving 39. Split100 on slot 0's 99 moves nothing, so
        // slot 5 stays empty.
        game.Play(Bag + "click Split1;click Slots/Slot_1 Down;click Slots/Slot_1 Up;click Split100;click Split10;click Split1;"
            + "click Slots/Slot_0 Down;click Slots/Slot_0 Up;click Split100;click InventoryHUD/Close;" + Drive.Leave);
        Assert.Contains("[message] Select an item to split", game.Output);
        Assert.Equal(new[] { (14, 99), (1, 39), (1, 100), (1, 10), (1, 1), (-1, 0) }, game.Inventory().Take(6));

        game = new Game().Hero("Bob", 0, Enumerable.Repeat((14, 20), 25).ToArray());
        // All 25 slots hold wood, so the split has no free slot to go to.
        game.Play(Bag + "click Slots/Slot_3 Down;click Slots/Slot_3 Up;click Split1");
        Assert.Contains("[message] Inventory full", game.Output);
    }

    [Fact]
    public void Trash_empties_the_slot()
    {
        var game = new Game().Hero("Bob", 0, (14, 20), (4, 1));
        game.Play(Bag + Drive.Drag("Slots/Slot_0", "Trash") + "click InventoryHUD/Close;" + Drive.Leave);
        Assert.Equal(new[] { (-1, 0), (4, 1) }, game.Inventory().Take(2));
    }

    [Fact]
    public void Each_player_slot_saves_and_reloads_its_own_inventory()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save("Ann", "hero1.es?tag=nickname");
        game.Save(0, "hero1.es?tag=race");
        game.Save(1, "hero1.es?tag=level");
        game.Save(0, "hero1.es?tag=pet");
        // Slot 1's bag is seeded with a single entry. After the drag to Slot_4, the save is read
        // at index 4, so it has been written back with at least five entries.
        game.Save(new List<InventoryItem> { new InventoryItem { assetId = 14, quantity = 7 } }, "character.es?tag=inventory_pSlot1");
        // Slot 0 is played and left first, then slot 1 is picked from the menu, so both
        // inventories are loaded in one run.
        game.Play(Game.Solo + ";" + Drive.Leave + ";click Play;click Slot1;click Solo;wait 1;click Bag;"
            + Drive.Drag("Slots/Slot_0", "Slots/Slot_4") + "click InventoryHUD/Close;" + Drive.Leave);
        Assert.Equal((4, 1), game.Inventory()[0]);
        var slot1 = game.Load<List<InventoryItem>>("character.es?tag=inventory_pSlot1");
        Assert.Equal(new[] { (-1, 0), (14, 7) }, new[] { 0, 4 }.Select(i => (slot1[i].assetId, slot1[i].quantity)));

        // Reloading slot 1 alone must show its own wood and none of slot 0's sword.
        game.Play("click Play;click Slot1;click Solo;wait 1;screen");
        Assert.Contains("Slot_4:\n        itemImage [Wood]\n        itemQuantity \"7\"", game.Screen);
        Assert.DoesNotContain("Sword", game.Screen);
    }

    [Fact]
    public void Equipment()
    {
        var game = new Game().Hero("Bob", 0, (8, 1));
        game.Play(Bag + Drive.Drag("Slots/Slot_0", "HelmSlot") + "screen;click InventoryHUD/Close;" + Drive.Leave);
        // The helm raises max hp from 20 to 25 without healing, and adds 1 defence.
        Assert.Contains("player hp 20/25", game.Screen);
        Assert.Contains("hpText \"HP 25\"", game.Screen);
        Assert.Contains("defenseText \"DEF +1\"", game.Screen);

        // The next run reloads the helm in HelmSlot with hp full at 25/25. Unequipping it to
        // Slot_3 brings max hp back to 20 and defence to +0.
        var s = Game.Screens(game.Play(Bag + "screen;" + Drive.Drag("HelmSlot", "Slots/Slot_3") + "screen"));
        Assert.Contains("HelmSlot:\n        itemImage [Helm]", s[1]);        // reloaded
        Assert.Contains("player hp 25/25", s[1]);
        Assert.DoesNotContain("HelmSlot", s[2]);
        Assert.Contains("Slot_3:\n        itemImage [Helm]", s[2]);
        Assert.Contains("player hp 20/20", s[2]);
        Assert.Contains("defenseText \"DEF +0\"", s[2]);
    }

    [Fact]
    public void Equipment_slots_refuse_other_types_and_rings_regenerate_hp()
    {
        var game = new Game().Hero("Bob", 0, (4, 1), (9, 1), (11, 1));
        // The sword dropped on HelmSlot stays in Slot_0 and is not equipped. The item put on
        // ArmorSlot lifts max hp to 30, and the one on RingSlot#1 restores 1 hp within 6 seconds
        // (20 to 21).
        game.Play(Bag + Drive.Drag("Slots/Slot_0", "HelmSlot") + Drive.Drag("Slots/Slot_1", "ArmorSlot") + "screen;"
            + Drive.Drag("Slots/Slot_2", "RingSlot#1") + "wait 6;screen");
        var s = Game.Screens(game.Output);
        Assert.DoesNotContain("Equip: Sword", game.Output);
        Assert.Contains("Slot_0:\n        itemImage [Sword]", s[1]);
        Assert.DoesNotContain("HelmSlot", s[1]);
        Assert.Contains("player hp 20/30", s[1]);
        Assert.Contains("player hp 21/30", s[2]);
    }

    [Fact]
    public void Trashing_equipment_removes_it_for_good()
    {
        var game = new Game().Hero("Bob", 0, (8, 1));
        // Trashing straight from HelmSlot must also drop max hp back to 20, and the helm must not
        // return in the next run.
        game.Play(Bag + Drive.Drag("Slots/Slot_0", "HelmSlot") + Drive.Drag("HelmSlot", "Trash") + "screen;click InventoryHUD/Close;" + Drive.Leave);
        Assert.Contains("player hp 20/20", game.Screen);
        game.Play(Bag + "screen");
        Assert.DoesNotContain("Helm", game.Screen);
        Assert.Contains("player hp 20/20", game.Screen);
    }

    [Fact]
    public void Storage()
    {
        var game = new Game().Hero("Bob", 0, (14, 10), (15, 15), (4, 1));
        // Three bag items go into the box, then the wood moves inside the box to slot 4, item 15
        // returns to bag slot 7, and the sword is trashed from the box.
        game.Play(Game.Solo + ";click StorageBox;" + Drive.Drag("Slots/Slot_0", "StorageSlot_0") + Drive.Drag("Slots/Slot_1", "StorageSlot_1")
            + Drive.Drag("Slots/Slot_2", "StorageSlot_2") + Drive.Drag("StorageSlot_0", "StorageSlot_4") + Drive.Drag("StorageSlot_1", "Slots/Slot_7")
            + Drive.Drag("StorageSlot_2", "Trash") + "screen;click InventoryHUD/Close;" + Drive.Leave);
        Assert.Contains("StorageSlot_4:\n            itemImage [Wood]", game.Screen);
        var box = game.Load<List<InventoryItem>>("character.es?tag=storage_pSlot0");
        Assert.Equal(new[] { -1, -1, -1, 14 }, new[] { 0, 1, 2, 4 }.Select(i => box[i].assetId));
        Assert.Equal(10, box[4].quantity);
        var bag = game.Inventory();
        Assert.Equal(new[] { (-1, 0), (-1, 0), (-1, 0), (15, 15) }, new[] { 0, 1, 2, 7 }.Select(i => bag[i]));
    }

    [Fact]
    public void Storage_merges_stacks_both_ways_and_what_it_swaps_onto_the_wielded_slot_is_wielded()
    {
        var game = new Game().Hero("Bob", 0, (14, 10), (14, 3), (10008, 3));
        game.Save(new List<InventoryItem> { new InventoryItem { assetId = 14, quantity = 5 }, new InventoryItem { assetId = 14, quantity = 7 }, new InventoryItem { assetId = 15, quantity = 4 } }, "character.es?tag=storage_pSlot0");
        // Bag 0's 10 wood merge onto the box's 5 (15), and the box's 7 merge onto bag 1's 3 (10).
        // The box's item 15 swaps with the potion held in bag slot 2, so Attack then uses item 15
        // and the potion stays at 3 in the box.
        game.Play(Game.Solo + ";" + Moves.Hold(2) + ";click StorageBox;" + Drive.Drag("Slots/Slot_0", "StorageSlot_0") + Drive.Drag("StorageSlot_1", "Slots/Slot_1")
            + Drive.Drag("StorageSlot_2", "Slots/Slot_2") + "click InventoryHUD/Close;click Attack;" + Drive.Leave);
        var box = game.Load<List<InventoryItem>>("character.es?tag=storage_pSlot0");
        Assert.Equal(new[] { (14, 15), (-1, 0), (10008, 3) }, box.Take(3).Select(i => (i.assetId, i.quantity)));
        Assert.Equal(new[] { (-1, 0), (14, 10), (15, 4) }, game.Inventory().Take(3));
    }
}

/// <summary>Console phrases the tests share.</summary>
static class Drive
{
    /// <summary>
    /// Confirms leaving the game and waits a second; runs that read saves afterwards end with it.
    /// </summary>
    public const string Leave = "click Leave;click Yes;wait 1";

    /// <summary>Drag and drop: press on a slot, enter the target, release on the slot it started from.</summary>
    public static string Drag(string from, string to) => $"click {from} Down;click {to} Enter;click {from} Up;";
}
