/*
 * Covers the menu-side services: friends, language, promo, analytics, account restore and the egg,
 * plus screenshots, messages and leaving a game. Each test launches a game, plays scripted
 * commands and checks the printed dumps, the logged output lines and the saved prefs file. Peer
 * commands act as a second user, and NetworkTests.Online brings this player online. Later Play
 * calls on the same game are new runs, which is how persistence is checked.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Friends, language, screenshot, promo, analytics, account restore, the secret egg, messages and leaving.</summary>
public class ServicesTests
{
    /// <summary>From town (as host): open the forest, enter it and stand by its enemies until dead.</summary>
    public const string DieInForest = Moves.ToForest + ";wait 0.5;move Player(Clone) 106 0;wait 7;";

    /// <summary>
    /// Every test using this starts from a fresh game with one saved hero, Bob, who holds five of
    /// asset 1.
    /// </summary>
    static Game Bob() { return new Game().Hero("Bob", 0, (1, 5)); }

    /// <summary>
    /// Reads the raw prefs text from the game's data folder, so a test can check what was persisted
    /// and not only what is drawn.
    /// </summary>
    static string Prefs(Game game) { return File.ReadAllText(Path.Combine(game.Data, "playerprefs.txt")); }

    [Fact]
    public void Friends()
    {
        var game = Bob();
        // "peer request" sends an incoming friend request, and "peer join" brings that user online
        // in room r1. NetworkTests.Online then takes this player online before the Friends list is
        // opened.
        game.Play("peer request u2 Ann;wait 0.5;screen;click Accept;peer join u2 Ann 1 r1;" + NetworkTests.Online
            + "click MultiplayerMenu/Friends;wait 0.5;screen;click Remove;screen;click Yes;wait 0.5;screen");
        // Here s[0] is the first dump, as the assertion on the friend request panel shows.
        var s = NetworkTests.Screens(game);
        Assert.Matches("FriendRequest\\(Clone\\) \"Ann\"\\s+Accept \"Accept\" \\(button\\)\\s+Decline", s[0]);
        Assert.Contains("[network] friend request from u2 accepted", game.Output);
        Assert.Contains("[message] Friend added", game.Output);
        Assert.Matches("Join \\(button\\) \"Join\"\\s+Remove \"Remove\" \\(button\\)\\s+title \"u2\"\\s+onlineIcon \\[Online\\]\\s+nickname \"Ann\"", s[1]);
        Assert.Contains("Text \"Remove friend?\"", s[2]);
        Assert.DoesNotContain("FriendRow", s[3]);
        // Confirming Remove also deletes the friend from the saved prefs, not just from the list.
        Assert.DoesNotContain("u2", Prefs(game));
    }

    [Fact]
    public void A_friend_offline_has_no_join_and_a_declined_request_adds_none()
    {
        var game = Bob();
        // Cy is declined and Ann accepted, but Ann never joins, so her row reads Offline and has
        // no Join button.
        game.Play("peer request u3 Cy;wait 0.5;click Decline;peer request u2 Ann;wait 0.5;click Accept;" + NetworkTests.Online + "click MultiplayerMenu/Friends;wait 0.5;screen");
        Assert.Matches("Remove \"Remove\" \\(button\\)\\s+title \"u2\"\\s+onlineIcon \\[Offline\\]", game.Screen);
        Assert.DoesNotContain("Join", game.Screen);
        Assert.DoesNotContain("u3", game.Screen);
        Assert.DoesNotContain("u3", Prefs(game));
    }

    [Fact]
    public void Adding_a_friend_from_the_room_list_sends_a_request()
    {
        var game = Bob();
        // Ann joins a room this player finds through FindGame, and AddFriend on her room entry
        // sends the request at once.
        game.Play(NetworkTests.Online + "screen;click FindGame;wait 1;peer join u2 Ann 1;wait 1.5;click AddFriend;screen");
        // The "add friend" help panel shows only when asked for.
        Assert.DoesNotContain("Add players from the room list", NetworkTests.Screens(game)[0]);
        Assert.Contains("[network] friend request to u2", game.Output);
        Assert.Contains("Friend added", game.Screen);
        Assert.DoesNotContain("AddFriend \"Add Friend\"", game.Screen.Substring(game.Screen.IndexOf("Room:")));
        // The saved entry joins id and nickname with a percent-encoded tab.
        Assert.Contains("u2%09Ann", Prefs(game));
    }

    [Fact]
    public void Language()
    {
        var game = Bob();
        // Each Language click steps to the next language: Traditional Chinese, Simplified,
        // English, then back to Traditional. The fourth click leaves Simplified as the stored
        // choice.
        game.Play("screen;click Options;click OptionsPanel/Language;screen;click OptionsPanel/Language;screen;click OptionsPanel/Language;screen;click OptionsPanel/Language",
            "--language", "ChineseTraditional");
        var s = NetworkTests.Screens(game);
        Assert.Contains("Play \"開始\" (button)", s[0]);
        // The language in use at start is reported to analytics under its locale code.
        Assert.Contains("[analytics] Success {Success: StartLang_zh-CHT}", game.Output);
        Assert.Contains("Play \"开始\" (button)", s[1]);
        Assert.Contains("Language#2 \"语言\" (button)", s[1]);
        // English has no entry for the labels: each shows its key.
        Assert.Contains("Play \"Play\" (button)", s[2]);
        Assert.Contains("Close \"Close\" (button)", s[2]);
        Assert.Contains("Play \"開始\" (button)", s[3]);
        // The last choice (Simplified) is kept over the system language.
        s = Game.Screens(game.Play("screen;click Options;click OptionsPanel/Language;click OptionsPanel/Close;wait 0.5;click Play;screen", "--language", "English"));
        Assert.Contains("Play \"开始\" (button)", s[1]);
        Assert.Contains("Slot1 (button) \"Empty slot\"", s[2]);   // the slot labels follow too
        Assert.Contains("current_lang", Prefs(game));
    }

    [Fact]
    public void Screenshot()
    {
        var game = Bob();
        // The Camera click in the solo run writes screenshot.png, and dying afterwards shows that
        // image on the Game Over panel.
        game.Play("click Play;click Slot0;click Solo;wait 1;click Camera;wait 1;" + DieInForest + "screen");
        var png = File.ReadAllBytes(Path.Combine(game.Data, "screenshot.png"));
        // The first four bytes must be the start of the PNG signature. Bytes 16 to 23 are the IHDR
        // width and height, each a big-endian 32-bit number.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        // 600 px wide, the screen's aspect kept: 600 x 338.
        Assert.Equal(new byte[] { 0, 0, 2, 0x58, 0, 0, 1, 0x52 }, png.Skip(16).Take(8));
        Assert.Contains("screenshotImage [sprite]", game.Screen.Substring(game.Screen.IndexOf("Gameover:")));
    }

    [Fact]
    public void Promo()
    {
        var game = Bob();
        game.Play("wait 1;screen;click Promo", "--platform", "Android");
        // On Android the promo button appears with its sprite after a second. Clicking it logs an
        // analytics click and opens the Android store link.
        Assert.Matches("Promo \\(button\\)\\s+PromoImage \\[sprite\\]", game.Screen);
        Assert.Contains("[analytics] Click {Click: GameoverPromo_7}", game.Output);
        Assert.Contains("[url opened] market://details?id=com.examplestudio.example", game.Output);
    }

    [Fact]
    public void The_promo_button_opens_the_store_of_each_platform()
    {
        var game = Bob();
        // Each Play is its own run with its own platform flag. Each assertion looks for the URL
        // opened for that platform.
        game.Play("wait 1;click Promo", "--platform", "IPhonePlayer");
        Assert.Contains("[url opened] https://itunes.apple.com/app/rebuild-civilization-2048/id1078271757?mt=8", game.Output);
        game.Play("wait 1;click Promo", "--platform", "LinuxPlayer");
        Assert.Contains("[url opened] ms-windows-store://pdp/?ProductId=9nblggh2k048", game.Output);
    }

    [Fact]
    public void Analytics()
    {
        var game = Bob();
        // With a normal gem balance, events are logged under their plain names.
        game.Play("click Play;click Slot0;click Solo;wait 1;click Leave;click Yes");
        Assert.Contains("[analytics] Success {Success: StartLang_en}", game.Output);
        Assert.Contains("[analytics] Click {Click: Leave Game}", game.Output);
        // A gem balance over 10000 flags the player: its events go under HACK_ names.
        game.Save(20000, "character.es?tag=gems");
        game.Play("click Play;click Slot0;click Solo;wait 1;click Leave;click Yes");
        Assert.Contains("[analytics] HACK_ConfirmedHack {ConfirmedHack: RESET GEMS}", game.Output);
        Assert.Contains("[analytics] HACK_Success {Success: StartLang_en}", game.Output);
        Assert.Contains("[analytics] HACK_Click {Click: Leave Game}", game.Output);
        game.Save(5, "character.es?tag=gems");   // the saved flag stays
        game.Play("wait 1");
        Assert.Contains("[analytics] HACK_Success {Success: StartLang_en}", game.Output);
    }

    [Fact]
    public void Account_restore()
    {
        var game = Bob();
        // The first RestoreButton click has no old UID typed and restores nothing. The second uses
        // the eight-digit UID, shows it as the current UID and clears the input.
        game.Play("click RestoreButton;screen;type OldUID 12345678;click RestoreButton;screen");
        Assert.DoesNotContain("Account restored", NetworkTests.Screens(game)[0]);
        Assert.Contains("Message(Clone) \"Account restored\"", game.Screen);
        Assert.Contains("UID \"UID: 12345678\"", game.Screen);
        Assert.Contains("OldUID <input \"\">", game.Screen);
        // A new run still shows the restored UID, so it was saved.
        game.Play("screen");
        Assert.Contains("UID \"UID: 12345678\"", game.Screen);
    }

    [Fact]
    public void Secret_egg()
    {
        var game = Bob();
        // 167 clicks leave the egg button in place. The 168th, after the dump, loots it and
        // removes the button.
        string clicks = string.Concat(Enumerable.Repeat("click Egg;", 167));
        game.Play("click Play;click Slot0;click Solo;wait 1;click Leave;click Yes;wait 1;" + clicks + "screen;click Egg;screen");
        var s = NetworkTests.Screens(game);
        Assert.Contains("Egg (button)", s[0]);
        Assert.DoesNotContain("Looted Pet Egg", s[0]);
        Assert.Contains("Message(Clone) \"Looted Pet Egg\"", s[1]);
        Assert.DoesNotContain("Egg (button", s[1]);
        // The loot puts one of asset 18 into the saved inventory and sets the secretWhiteBall
        // flag, and the next run no longer draws the egg.
        Assert.Contains((18, 1), game.Inventory());
        Assert.True(game.Load<bool>("character.es&tag=secretWhiteBall"));
        game.Play("screen");
        Assert.DoesNotContain("Egg", game.Screen);
    }

    [Fact]
    public void The_egg_hides_without_a_character_save_and_stays_locked_with_an_empty_inventory()
    {
        // With no saved character the menu draws no egg. A hero with an empty inventory gets the
        // button, but switched off.
        var game = new Game();
        game.Play("screen");
        Assert.DoesNotContain("Egg", game.Screen);
        game = new Game().Hero("Bob");
        game.Play("click Play;click Slot0;click Solo;wait 1;click Leave;click Yes;wait 1;click Egg;screen");
        Assert.Contains("Egg (button, off)", game.Screen);
    }

    [Fact]
    public void Messages_transitions_leaving()
    {
        var game = Bob();
        // Attacking at (9, 3) loots a coin, and its message is gone five seconds later. Leave asks
        // for confirmation before returning to the main menu.
        game.Play("click Play;click Slot0;click Solo;wait 1;move Player(Clone) 9 3;click Attack;wait 2;screen;wait 5;screen;click Leave;screen;click Yes;wait 1;screen");
        var s = NetworkTests.Screens(game);
        Assert.Contains("\"Looted Coin\"", s[0]);
        Assert.DoesNotContain("Looted", s[1]);
        Assert.Contains("Text \"Leave Game?\"", s[2]);
        Assert.Contains("MainMenu:", s[3]);
        Assert.DoesNotContain("GameHUD", s[3]);
        // Leaving saved what was looted.
        Assert.Contains((18, 1), game.Inventory());
        // Ann's room r1 is marked started, so FindGame puts this player into a networked game.
        // Leaving it logs a disconnect and ends on the main menu.
        game.Play("peer join u2 Ann 1 r1;peer room r1 started true;" + NetworkTests.Online + "click FindGame;wait 2;click Leave;click Yes;wait 1;screen");
        Assert.Contains("[network] disconnected", game.Output);
        Assert.Contains("MainMenu:", game.Screen);
    }
}
