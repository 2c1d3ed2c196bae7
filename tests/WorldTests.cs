/*
 * Checks resources, combat, survival days, death and NPCs in the world. Each test sets up a hero
 * and sometimes a saved survival day, scripts moves and attacks, and reads entity lines such as
 * "Slime(Clone) (x, y, z) enemy hp n" from the dumps. Moves.Continue resumes a saved survival run,
 * and Moves.ToForest enters the forest, whose objects sit near x = 100.
 */
using Xunit;

public class WorldTests
{
    [Fact]
    public void Resources_right_tool_harvests_and_drops_wrong_level_says_so_node_comes_back()
    {
        var game = new Game().Hero("Bob", 0, (12, 1), (13, 1));
        // Moves.Hold(0) selects slot 0 for the tree hit from 101.5, and Moves.Hold(1) selects slot
        // 1 for the rock hit from 98.5.
        game.Play(Game.Solo + ";" + Moves.ToForest + ";" + Moves.Hold(0) + ";move Player(Clone) 101.5 0;click Attack;screen;click Attack;wait 0.2;screen;wait 1.5;screen;"
            + Moves.Hold(1) + ";move Player(Clone) 98.5 0;click Attack;screen;move Player(Clone) 95 0;click Attack;wait 0.5;" + Moves.ToForest + ";screen");
        var s = Game.Screens(game.Output);
        // The first hit takes the tree from 4 to 2 hp. The second fells it and drops Wood, which
        // is picked up within 1.5 seconds.
        Assert.Contains("Tree(Clone) (102, 0, -5) resource hp 2", s[1]);
        Assert.Contains("Drop_Wood(Clone)", s[2]);
        Assert.Contains("[message] Looted Wood", game.Output);
        Assert.DoesNotContain("Tree(Clone)", s[3]);
        Assert.Contains("itemImage [Wood]", s[3]);
        // The rock keeps all 4 hp under the slot 1 tool and a refusal message appears.
        Assert.Contains("Message(Clone)#3 \"Need better equipment\"", s[4]);
        Assert.Contains("Rock(Clone) (98, 0, -5) resource hp 4", s[4]);
        // After the forest is entered again, the felled tree is back at hp 4.
        Assert.Contains("Tree(Clone) (102, 0, -5) resource hp 4", s[5]);
    }

    [Fact]
    public void A_resource_hit_with_the_wrong_tool_says_so()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Play(Game.Solo + ";" + Moves.ToForest + ";" + Moves.Hold(0) + ";move Player(Clone) 101.5 0;click Attack;screen");
        Assert.Contains("Tree(Clone) (102, 0, -5) resource hp 4", game.Screen);
        Assert.Contains("[message] Need", game.Output);
    }

    [Fact]
    public void Enemies_chase_and_attack_the_player_are_knocked_back_die_drop_loot_and_go()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        // Standing at 103 for three seconds lets the slime reach and hurt the player. Two hits
        // then kill it.
        game.Play(Game.Solo + ";" + Moves.ToForest + ";move Player(Clone) 103 0;wait 3;screen;" + Moves.Hold(0)
            + ";click Attack;wait 0.2;screen;click Attack;screen;wait 2;screen");
        var s = Game.Screens(game.Output);
        Assert.Matches("player hp 1\\d/20", s[1]);
        Assert.Matches("Slime\\(Clone\\) \\(10[23][.\\d]*, 0, 0\\)", s[1]);
        // After one hit the slime is past x = 103.3, pushed away from the player, with hp 1.
        Assert.Matches("Slime\\(Clone\\) \\(103\\.[3-9]\\d*, 0, 0\\) enemy hp 1", s[2]);
        Assert.Contains("dying", s[3]);
        Assert.Contains("Drop_Coin(Clone)", s[3]);
        Assert.DoesNotContain("Slime(Clone)", s[4]);
    }

    [Fact]
    public void Chargers_and_the_boss_charge_and_grow_with_the_survival_day()
    {
        var day8 = new Game().Hero("Bob", 0, (4, 1));
        // A saved survival day of 8.5 makes Continue resume at day 8, where the boss has 40 hp and
        // the other enemy 6.
        day8.Save(8.5f, Moves.SurvivalSave);
        day8.Play(Moves.Continue + ";screen;move Player(Clone) 205 0;wait 3;screen");
        var s = Game.Screens(day8.Output);
        Assert.Contains("Boss Dino(Clone) (208, 0, 0) enemy hp 40", s[1]);
        Assert.Contains("enemy hp 6", s[1]);
        // Three seconds later the boss has left its spawn point and the player is down to 15 of
        // 20.
        Assert.DoesNotContain("Boss Dino(Clone) (208, 0, 0)", s[2]);
        Assert.Contains("player hp 15/20", s[2]);

        var day15 = new Game().Hero("Bob", 0, (4, 1), (1, 20));
        day15.Save(2, "character.es?tag=quest_elder_pSlot0");
        day15.Save(15.5f, Moves.SurvivalSave);
        day15.Play(Moves.Continue + ";screen;move Player(Clone) 205 0;wait 3;screen");
        s = Game.Screens(day15.Output);
        // At day 15 both enemies have 30 more hp than at day 8, 70 and 36, and the player loses 9
        // hp in place of 5.
        Assert.Contains("Boss Dino(Clone) (208, 0, 0) enemy hp 70", s[1]);
        Assert.Contains("enemy hp 36", s[1]);
        Assert.Contains("player hp 11/20", s[2]);
        day15.Play(Moves.Continue + ";move Player(Clone) 195 0;click Attack;wait 0.5;" + ZoneTests.Arena + ";screen");
        Assert.Contains("label \"Day 1\"", day15.Screen);
        // Entering the arena after this run shows Day 1, with the boss back at 40 hp.
        Assert.Contains("Boss Dino(Clone) (208, 0, 0) enemy hp 40", day15.Screen);

        var forest = new Game().Hero("Bob", 0, (4, 1));
        forest.Play(Game.Solo + ";" + Moves.ToForest + ";move Player(Clone) 106 0;wait 4;screen");
        // In the plain forest no charger stands at 109, so charging is tied to the survival run.
        Assert.DoesNotContain("Charger(Clone) (109, 0, 0)", forest.Screen);
    }

    [Fact]
    public void Enemy_defense_sometimes_takes_a_point_off_a_hit()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save(8.5f, Moves.SurvivalSave);
        // The seven clicks take the boss from 40 to 26 hp. Damage pops of both 3 and 2 show that
        // some hits lose a point.
        game.Play(Moves.Continue + ";" + Moves.Hold(0) + ";move Player(Clone) 205 0;wait 1.5;click Attack;click Attack;click Attack;click Attack;click Attack;click Attack;click Attack;screen");
        Assert.Contains("Boss Dino(Clone)", game.Screen);
        Assert.Contains("enemy hp 26", game.Screen);
        Assert.Contains("\"3\"", game.Screen);
        Assert.Contains("\"2\"", game.Screen);
    }

    [Fact]
    public void Combat_traps_hurt_potion_heals_bow_shoots_arrows_numbers_pop()
    {
        var game = new Game().Hero("Bob", 0, (10008, 1), (5, 1), (7, 2));
        // The trap at (15, 0.5) costs 1 hp in four seconds. Slot 0 then heals back to 20 with a
        // pop of 10 and uses up the potion, and the slot 1 bow fired from 100.1 hits the slime for
        // 2 and spends an arrow.
        game.Play(Game.Solo + ";move Player(Clone) 15 0.5;wait 4;screen;" + Moves.Hold(0) + ";click Attack;wait 0.2;screen;"
            + Moves.ToForest + ";" + Moves.Hold(1) + ";move Player(Clone) 100.1 0;click Attack;wait 0.3;screen");
        var s = Game.Screens(game.Output);
        Assert.Contains("player hp 19/20", s[1]);
        Assert.Contains("player hp 20/20", s[2]);
        Assert.Contains("\"10\"", s[2]);
        Assert.DoesNotContain("[Healing Potion]", s[2]);
        Assert.Matches("Slime\\(Clone\\) [^\\n]* enemy hp 4", s[3]);
        Assert.Contains("\"2\"", s[3]);
        Assert.Contains("itemImage [Arrows]", s[3]);
        Assert.DoesNotContain("itemQuantity \"2\"", s[3]);
    }

    [Fact]
    public void Defense_lets_through_at_least_1_and_poison_shows_and_times_out()
    {
        // The three equipped pieces raise max hp to 35, which is 15 over the base 20.
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save(new InventoryItem { assetId = 8, quantity = 1 }, "character.es&tag=equipSlot_0_pSlot0");
        game.Save(new InventoryItem { assetId = 9, quantity = 1 }, "character.es&tag=equipSlot_1_pSlot0");
        game.Save(new InventoryItem { assetId = 10, quantity = 1 }, "character.es&tag=equipSlot_2_pSlot0");
        game.Play(Game.Solo + ";" + Moves.ToForest + ";move Player(Clone) 103 0;wait 5;screen;wait 5;screen;wait 11;screen;wait 5;screen");
        var s = Game.Screens(game.Output);
        // Enemy hits still get through the armour: 4 hp lost in the first five seconds and 5 more
        // in the next five.
        Assert.Contains("player hp 31/35", s[1]);
        Assert.Contains("player hp 26/35", s[2]);
        // Poison shows after 21 seconds at the slimes and is gone five seconds later.
        Assert.Contains("Poisoned \"Poisoned\"", s[3]);
        Assert.DoesNotContain("Poisoned", s[4]);
    }

    [Fact]
    public void Death_shows_game_over_with_the_survival_day_reward_and_back_to_town_revives()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save(8.5f, Moves.SurvivalSave);
        // Ten seconds beside the boss kill the player, and Town revives him at the origin with
        // full hp.
        game.Play(Moves.Continue + ";move Player(Clone) 205 0;wait 10;screen;click Gameover/Town;wait 1;screen");
        var s = Game.Screens(game.Output);
        Assert.Contains("dead", s[1]);
        // Day 8.5 reads as 8 days survived, and the Survival Token reward already sits in the
        // hotbar.
        Assert.Contains("score \"8 days survived\"", s[1]);
        Assert.Contains("rewardImage [Survival Token]", s[1]);
        Assert.Contains("itemImage [Survival Token]", s[1]);
        Assert.DoesNotContain("Gameover", s[2]);
        Assert.Contains("Player(Clone) (0, 0, 0) player hp 20/20", s[2]);
        // Outside survival the score is the day.
        game.Play(Game.Solo + ";" + ServicesTests.DieInForest + "screen");
        Assert.Contains("score \"1\"", game.Screen);
    }

    [Fact]
    public void Death_offers_a_revive_after_an_ad()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save(8.5f, Moves.SurvivalSave);
        game.Play(Moves.Continue + ";move Player(Clone) 205 0;wait 10;click AdRevive;wait 0.5;screen");
        Assert.Contains("[ad] shown", game.Output);
        Assert.Contains("Player(Clone) (205, 0, 0) player hp 20/20", game.Screen);
    }

    [Fact]
    public void An_enemy_touching_a_dead_player_does_not_revive_him()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save(15.5f, Moves.SurvivalSave);
        game.Play(Moves.Continue + ";move Player(Clone) 205 0;wait 40;screen");
        // Forty seconds near enemies log exactly one death, and the player stays dead.
        Assert.Equal(1, Moves.Count(game.Output, "[analytics] Dead"));
        Assert.Contains("dead", game.Screen);
    }

    [Fact]
    public void Npcs_talk_in_passing_give_quests_open_crafting_and_the_store()
    {
        var game = new Game().Hero("Bob", 0, (14, 3));
        // At 12 a villager speaks in passing. At -9 the Elder's quest takes the 3 wood and gives
        // tokens, the spot at 6 opens crafting and the one at 9 opens the store.
        game.Play(Game.Solo + ";move Player(Clone) 12 0;screen;move Player(Clone) -9 0;click Attack;screen;click Next;screen;click Next;click Attack;screen;click Next;wait 0.2;screen;"
            + "move Player(Clone) 6 0;click Attack;screen;click InventoryHUD/Close;move Player(Clone) 9 0;click Attack;screen");
        var s = Game.Screens(game.Output);
        // The passing line is one of three, so the regex accepts each.
        Assert.Matches("text \\(12, 0, 0\\) \"(Nice day!|Watch out for slimes.|The arena opens for brave ones.)\"", s[1]);
        Assert.Contains("nameText \"Elder\"", s[2]);
        Assert.Contains("dialogText \"The arena is dangerous.\"", s[2]);
        Assert.Contains("dialogText \"Bring me 3 wood first.\"", s[3]);
        Assert.Contains("dialogText \"Thank you! Take these tokens.\"", s[4]);
        Assert.Contains("itemImage [Survival Token]", s[5]);
        Assert.DoesNotContain("[Wood]", s[5]);
        Assert.Contains("BowRecipe", s[6]);
        Assert.DoesNotContain("RingRecipe", s[6]);
        Assert.Contains("IAPPanel", s[7]);
    }

    [Fact]
    public void A_closed_panel_takes_its_texts_with_it()
    {
        var game = new Game().Hero("Bob", 0, (14, 3));
        // The dialog and the crafting book are both closed before their dumps, so neither may
        // leave its text behind.
        game.Play(Game.Solo + ";move Player(Clone) -9 0;click Attack;click Next;click Next;screen;click Bag;click MenuItems/Combine;click BookTier2;click CloseBook;screen");
        var s = Game.Screens(game.Output);
        Assert.DoesNotContain("Bring me 3 wood first.", s[1]);
        Assert.DoesNotContain("Bow = Wood x3", s[2]);
    }
}
