/*
 * Tests that drive the game by scripted command strings (move, click, wait, screen, peer) and
 * check its text output, screen dumps and saved keys. Moves holds scripts shared with other tests,
 * and ZoneTests uses them to check zone portals, costs, the all-players-in-town rule, the arena's
 * entry rules and survival-zone saves. Each test seeds a hero and saved keys before calling Play,
 * so keys written earlier in a test carry into its later runs.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Commands the world and goods tests share.</summary>
static class Moves
{
    /// <summary>Gate keeper, zone list, open the forest portal, walk onto it and attack it.</summary>
    public const string ToForest = "move Player(Clone) -6 0;click Attack;click Activate#1;wait 0.5;move Player(Clone) 0 4;click Attack;wait 0.5";
    /// <summary>Start a solo game and continue the saved survival zone.</summary>
    public const string Continue = "click Play;click Slot0;click Continue;wait 1";
    /// <summary>
    /// Builds a press-and-release pair for one hotkey slot, e.g. Hold(3) gives "click
    /// HotKeys/Slot_3 Down;click HotKeys/Slot_3 Up".
    /// </summary>
    public static string Hold(int slot) => $"click HotKeys/Slot_{slot} Down;click HotKeys/Slot_{slot} Up";
    /// <summary>
    /// Escaping makes part match literally, so parentheses in names like Player(Clone) are not read
    /// as regex groups; matches don't overlap, so Count("aaa", "aa") is 1.
    /// </summary>
    public static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;
    /// <summary>
    /// Save key holding the survival zone's day as a float; the survival test writes, reads and
    /// checks it.
    /// </summary>
    public const string SurvivalSave = "character.es?tag=survival1_pSlot0";
}

public class ZoneTests
{
    /// <summary>
    /// Same steps as Moves.ToForest, but it activates zone entry 2 and walks to the arena portal at
    /// (3, 4).
    /// </summary>
    public const string Arena = "move Player(Clone) -6 0;click Attack;click Activate#2;wait 0.5;move Player(Clone) 3 4;click Attack;wait 0.5";

    [Fact]
    public void Zones_and_teleport_gate_keeper_opens_the_portal_into_the_forest_and_the_exit_leads_home()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Play(Game.Solo + ";move Player(Clone) -6 0;click Attack;screen;click Activate#1;wait 0.5;screen;"
            + "move Player(Clone) 0 4;click Attack;wait 0.5;screen;move Player(Clone) 95 0;click Attack;wait 0.5;screen");
        // Indices 1 to 4 are the dumps from the four screen commands, in order.
        var s = Game.Screens(game.Output);
        Assert.Contains("title \"Forest\"", s[1]);
        Assert.Contains("title \"Arena\"", s[1]);
        Assert.Contains("ForestPortal (0, 4, 0) portal closed", s[1]);
        Assert.Contains("ForestPortal (0, 4, 0) portal open", s[2]);
        Assert.DoesNotContain("ZoneList", s[2]);
        // After entering, the player stands at (100, 0, 0); the later move of 95 reaches the
        // forest exit.
        Assert.Contains("Player(Clone) (100, 0, 0)", s[3]);
        Assert.Contains("label \"Day 1\"", s[3]);
        Assert.Contains("Slime(Clone)", s[3]);
        Assert.Contains("[message] Forest", game.Output);
        // Leaving by the exit returns the player to the origin and closes the portal again.
        Assert.Contains("Player(Clone) (0, 0, 0)", s[4]);
        Assert.Contains("ForestPortal (0, 4, 0) portal closed", s[4]);
    }

    [Fact]
    public void A_zone_with_a_cost_takes_it_or_says_what_is_missing()
    {
        // The hero's tuple second value shows as itemQuantity, so 19 is one short of the 20-coin
        // cost.
        var poor = new Game().Hero("Bob", 0, (1, 19));
        poor.Play(Game.Solo + ";move Player(Clone) -6 0;click Attack;click Activate#2;wait 0.5;screen");
        Assert.Contains("requireCost \"20 coins\"", poor.Output);
        Assert.Contains("[message] Not enough to open this zone", poor.Output);
        Assert.Contains("ArenaPortal (3, 4, 0) portal closed", poor.Screen);
        Assert.Contains("itemQuantity \"19\"", poor.Screen);

        var rich = new Game().Hero("Bob", 0, (1, 25));
        rich.Play(Game.Solo + ";move Player(Clone) -6 0;click Attack;click Activate#2;wait 0.5;screen");
        Assert.Contains("ArenaPortal (3, 4, 0) portal open", rich.Screen);
        // Opening charges the cost: 25 - 20 leaves 5.
        Assert.Contains("itemQuantity \"5\"", rich.Screen);
    }

    [Fact]
    public void No_zone_opens_while_another_player_is_in_one()
    {
        var game = new Game().Hero("Bob", 0, (4, 1));
        // The peer's zone is set to 0, so it counts as outside town and blocks opening the portal.
        game.Play("click Play;click Slot0;click Online;wait 1;click CreatePrivate;wait 1;peer join 555 Ann;wait 0.5;click StartGame;wait 2;"
            + "peer set 555 zone 0;move Player(Clone) -6 0;click Attack;click Activate#1;wait 0.5;screen");
        Assert.Contains("[message] All players must be in town", game.Output);
        Assert.Contains("ForestPortal (0, 4, 0) portal closed", game.Screen);
    }

    [Fact]
    public void The_arena_asks_for_the_owners_quest_and_at_most_8_items()
    {
        // Nine of item 14 and no elder quest save; the first run is refused with the danger
        // dialog.
        var game = new Game().Hero("Bob", 0, (1, 20), (14, 9));
        game.Play(Game.Solo + ";" + Arena + ";screen");
        Assert.Contains("dialogText \"The arena is dangerous.\"", game.Screen);
        Assert.Contains("Player(Clone) (3, 4, 0)", game.Screen);

        game.Save(2, "character.es?tag=quest_elder_pSlot0");
        game.Play(Game.Solo + ";" + Arena + ";screen");
        Assert.Contains("dialogText \"You carry too much for the arena.\"", game.Screen);
        Assert.Contains("Player(Clone) (3, 4, 0)", game.Screen);

        // Eight of item 14 meets the at-most-8 rule, so the player enters at (200, 0, 0).
        game.Hero("Bob", 0, (1, 20), (14, 8));
        game.Play(Game.Solo + ";" + Arena + ";screen");
        Assert.Contains("Player(Clone) (200, 0, 0)", game.Screen);
        Assert.Contains("Boss Dino(Clone)", game.Screen);
    }

    [Fact]
    public void A_survival_zone_left_from_inside_is_saved_and_continued_and_dropped_after_death_or_exit()
    {
        var game = new Game().Hero("Bob", 0, (1, 20));
        game.Save(2, "character.es?tag=quest_elder_pSlot0");
        game.Play(Game.Solo + ";" + Arena + ";wait 12;click Leave;click Yes;wait 1");
        // About 12 seconds inside leaves a stored day between 1.15 and 1.3.
        Assert.InRange(game.Load<float>(Moves.SurvivalSave), 1.15f, 1.3f);

        // A stored 12.2 shows as "Day 12" after Continue.
        game.Save(12.2f, Moves.SurvivalSave);
        game.Play("click Play;click Slot0;screen;click Continue;wait 1;screen");
        Assert.Contains("Continue \"Continue\" (button)", Game.Screens(game.Output)[1]);
        Assert.Contains("Player(Clone) (200, 0, 0)", game.Screen);
        Assert.Contains("label \"Day 12\"", game.Screen);

        game.Play(Moves.Continue + ";move Player(Clone) 195 0;click Attack;wait 0.5;click Leave;click Yes;wait 1;click Play;click Slot0;screen");
        Assert.False(game.Exists(Moves.SurvivalSave));
        Assert.Contains("Solo \"Solo\" (button)", game.Screen);

        game.Save(12.2f, Moves.SurvivalSave);
        // Standing at 205 for 10 seconds ends in game over, which also drops the save and the
        // Continue button.
        game.Play(Moves.Continue + ";move Player(Clone) 205 0;wait 10;click Gameover/Town;wait 1;click Leave;click Yes;wait 1;click Play;click Slot0;screen");
        Assert.False(game.Exists(Moves.SurvivalSave));
        Assert.DoesNotContain("Continue", game.Screen);
    }
}
