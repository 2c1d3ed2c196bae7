/*
 * Runs the game from scripted command strings and checks the text dumps that each "screen" command
 * adds to the output. Game.Screens splits that output so that s[1] is the first dump, and
 * game.Load reads back values the run saved. Hero plants a saved character and Save plants a value
 * under a file-and-tag key, both before Play. Output holds only the latest Play's text, which the
 * race test relies on.
 */
using Xunit;

/// <summary>Jobs 1-3: start and main menu, characters, single player.</summary>
public class MenuTests
{
    [Fact]
    public void Start_and_main_menu()
    {
        var game = new Game();
        // The script opens and closes Options, cancels the quit prompt with No, goes to Play and
        // Back, then confirms quit. The six entries are the leading text plus five dumps, so the
        // final screen command after Yes never runs.
        var s = Game.Screens(game.Play("screen;click Options;screen;click OptionsPanel/Close;wait 0.5;click Quit;screen;click No;click Play;screen;click Back;screen;click Quit;click QuitPrompt/Yes;screen",
            "--language", "ChineseTraditional"));
        Assert.Matches("UID \"UID: \\d{8}\"", s[1]);
        Assert.Contains("Play \"開始\" (button)", s[1]);                 // labels translated at start
        Assert.DoesNotContain("Store", s[1]);                             // the store is offered in the game only
        // Comparing the two Contains results with != is an exclusive or: exactly one of Rate and
        // News is on the menu, never both and never neither.
        Assert.True(s[1].Contains("Rate \"") != s[1].Contains("News \""));  // one random menu button
        Assert.Contains("OptionsPanel", s[2]);
        Assert.DoesNotContain("OptionsPanel", s[3]);
        Assert.Contains("QuitPrompt", s[3]);
        Assert.Contains("CharacterSelect", s[4]);
        Assert.DoesNotContain("MainMenu", s[4]);
        Assert.Contains("MainMenu", s[5]);
        Assert.DoesNotContain("QuitPrompt", s[5]);
        Assert.Equal(6, s.Length);                                        // Yes on the quit prompt ends the program
    }

    [Fact]
    public void Characters()
    {
        var game = new Game();
        // Slot1 is empty, so clicking it opens character creation, and Create writes the nickname
        // and race into hero1.es. No race was clicked, so race 0 is stored.
        game.Play("click Play;click Slot1;screen;type Nickname Alice;click Create;screen");
        var s = Game.Screens(game.Output);
        Assert.Contains("CharacterCreation", s[1]);
        Assert.Contains("Solo \"Solo\" (button)", s[2]);
        Assert.DoesNotContain("Continue", s[2]);
        Assert.Equal("Alice", game.Load<string>("hero1.es?tag=nickname"));
        Assert.Equal(0, game.Load<int>("hero1.es?tag=race"));

        game.Save(3f, "character.es?tag=survival1_pSlot1");   // a saved arena run
        // In the second run the saved arena run makes Slot1 show the nickname and offer Continue
        // in place of Solo.
        s = Game.Screens(game.Play("click Play;screen;click Slot1;screen"));
        Assert.Contains("Slot1 (button) \"Alice\"", s[1]);
        Assert.Contains("Continue \"Continue\" (button)", s[2]);
        Assert.DoesNotContain("Solo", s[2]);
    }

    [Fact]
    public void Races_past_the_free_ones_stay_locked_until_their_card_is_looted()
    {
        var game = new Game().Hero();
        game.Save(10, "character.es?tag=gems");
        // Clicking the locked Orc only shows the refusal, so the Elf click that follows decides
        // the race stored in hero1.
        game.Play("click Play;click Slot1;type Nickname Eve;click Orc;click Elf;click Create");
        Assert.Contains("[message] This character is locked", game.Output);
        int elf = game.Load<int>("hero1.es?tag=race");

        game.Play(Game.Solo + ";click GemStore;click CardsTab;click IapEquipment(Clone);click Confirm;click IAPPanel/Close;"
            + Drive.Leave + ";click Play;click Slot2;type Nickname Ogg;click Orc;click Create");
        Assert.Contains("[message] Unlocked Orc Card", game.Output);
        // Output covers only this run. Once "Unlocked" is removed, any remaining "locked" would be
        // a fresh refusal, and none may remain.
        Assert.DoesNotContain("locked", game.Output.Replace("Unlocked", ""));
        Assert.Equal(2, game.Load<int>("hero2.es?tag=race"));
        Assert.Equal(1, elf);   // the Elf is free
    }

    [Fact]
    public void Single_player()
    {
        // Asset 4 lands in hotkey slot 0. The saved equip slot 0 holds asset 8, which the Bag
        // screen shows as the helm.
        var game = new Game().Hero("Bob", 0, (4, 1));
        game.Save(new InventoryItem { assetId = 8, quantity = 1 }, "character.es?tag=equipSlot_0_pSlot0");
        var s = Game.Screens(game.Play(Game.Solo + ";screen;click Bag;screen"));
        Assert.DoesNotContain("Menu:", s[1]);
        Assert.Contains("Attack \"Attack\" (button)", s[1]);
        Assert.Contains("Player(Clone) (0, 0, 0) player hp 25/25", s[1]);   // in town, helm's +5 HP
        Assert.Contains("HotKeys:\n      Slot_0:\n        itemImage [Sword]", s[1]);
        Assert.Contains("HelmSlot:\n        itemImage [Helm]", s[2]);
        Assert.DoesNotContain("[network]", game.Output);
    }

    [Fact]
    public void Single_player_is_refused_when_the_server_asks_for_an_update()
    {
        var game = new Game().Hero();
        // The wait lets the version check answer before Solo is clicked. The update prompt then
        // keeps the HUD away, and Yes opens a store link.
        game.Play("wait 1;" + Game.Solo + ";screen;click Yes", "--needUpdate", "true", "--serverVersion", "9.9");
        Assert.Contains("Text \"Please update to the latest version to play.\"", game.Screen);
        Assert.DoesNotContain("GameHUD", game.Screen);
        Assert.Contains("[url opened] market://", game.Output);
    }
}
