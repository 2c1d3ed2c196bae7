/*
 * Each test runs the program in its own process as hero Bob and drives it with a script that
 * begins with the Online commands. Peer commands make remote players join, leave, set state or
 * call RPCs. Assertions check the printed log lines ("[network] …", "[rpc to others] …") in
 * game.Output and the screen dumps. Every Play is a fresh run of the program over the same data
 * folder, so saves from one run are still there in the next run of the same test.
 */
using System.Linq;
using Xunit;

/// <summary>Multiplayer through the network stand-in: remote players only come from "peer" commands.</summary>
public class NetworkTests
{
    /// <summary>
    /// The trailing ';' lets a test append more commands directly. The "wait 1" lets the connection
    /// finish before the next command.
    /// </summary>
    public const string Online = "click Play;click Slot0;click Online;wait 1;";

    /// <summary>
    /// Bob is race 0, which the room shows as [Human], and holds five of item 1 in the first slot.
    /// The other 24 slots are empty (assetId -1). Each call gets a new temp data folder.
    /// </summary>
    static Game Bob() { return new Game().Hero("Bob", 0, (1, 5)); }

    /// <summary>Every "screen" of the last run, in order, without the lines printed after it.</summary>
    public static string[] Screens(Game game)
    {
        // [1..] drops the text before the first marker, so index 0 is the first dump. Lines
        // starting with '[' or '?' are removed, so log lines printed after a dump can't satisfy a
        // check on it. For example, "a\n== screen at X\nB\n[network] y\n== screen at Z\nC" gives "
        // X\nB\n" and " Z\nC".
        return game.Output.Split("== screen at")[1..].Select(s => string.Join("\n", s.Split('\n').Where(l => !l.StartsWith("[") && !l.StartsWith("?")))).ToArray();
    }

    [Fact]
    public void Multiplayer()
    {
        var game = Bob();
        // The number after a peer's name is the race that its face shows; Ann is 1, which appears
        // as [Elf]. The three screens fall before the toggle, after it, and after the start.
        game.Play(Online + "click FindGame;wait 1;peer join u2 Ann 1;wait 1.5;screen;click PrivateToggle;screen;click StartGame;wait 2;screen");
        // 1.7 is the version that an unflagged player connects with; compare ".50" for a flagged
        // one below.
        Assert.Contains("[network] connected, version 1.7", game.Output);
        Assert.Contains("[network] created room room1", game.Output);
        // This is the first dump, taken before PrivateToggle, when the room still reads "Public".
        var room = Screens(game)[0];
        Assert.Contains("StartGame \"Start Game\" (button)", room);
        Assert.Contains("PrivateToggle (button) \"Public\"", room);
        // The \s+ lets the name and the face sit on separate lines. Bob's own row has no AddFriend
        // button between them.
        Assert.Matches("\"Bob\"\\s+characterFace \\[Human\\]", room);
        Assert.Matches("\"Ann\"\\s+AddFriend \"Add Friend\" \\(button\\)\\s+characterFace \\[Elf\\]", room);
        // This is checked on the whole output because only the second dump shows the toggled
        // state.
        Assert.Contains("PrivateToggle (button) \"Private\"", game.Output);
        Assert.Contains("[rpc to others] Server.RPCStartGame()", game.Output);
        Assert.Contains("GameHUD:", game.Screen);
        // The remote player is spawned at the origin and named by its user id.
        Assert.Contains("Player(u2) (0, 0, 0) player u2 (remote)", game.Screen);
    }

    [Fact]
    public void A_flagged_player_connects_with_its_own_version_and_never_meets_normal_rooms()
    {
        var game = Bob();
        // The flag is seeded into the save before the run, so the program starts out flagged.
        game.Save(true, "character.es?tag=hacker");
        // Room r1, with Ann in it, exists before we connect. The flagged player's FindGame must
        // not join it and creates room1 instead.
        game.Play("peer join u2 Ann 1 r1;" + Online + "click FindGame;wait 1");
        Assert.Contains("[network] connected, version .50", game.Output);
        Assert.Contains("[network] created room room1", game.Output);
        Assert.DoesNotContain("[network] joined room r1", game.Output);
    }

    [Fact]
    public void A_newer_server_version_asks_for_an_update_instead_of_connecting()
    {
        var game = Bob();
        // Arguments after the defaults go to the program; --serverVersion sets the version that
        // the /check answer reports. "Yes" on the update dialog opens the store URL.
        game.Play(Online + "screen;click Yes", "--serverVersion", "1.8");
        Assert.Contains("Text \"Please update to the latest version to play online.\"", game.Screen);
        Assert.Contains("ReadyScreen:", game.Screen);
        Assert.DoesNotContain("[network] connected", game.Output);
        Assert.Contains("[url opened] market://details?id=com.examplestudio.survival", game.Output);
        // Versions compare part by part: 1.10 is newer than 1.7.
        game.Play(Online + "screen", "--serverVersion", "1.10");
        Assert.Contains("Text \"Please update to the latest version to play online.\"", game.Screen);
        Assert.DoesNotContain("[network] connected", game.Output);
        // A locale with a decimal comma reads the server's version all the same.
        game.Environment["LC_ALL"] = "fr_FR.UTF-8";
        // With no --serverVersion override, the check lets the connection go ahead.
        game.Play(Online);
        Assert.Contains("[network] connected, version 1.7", game.Output);
    }

    [Fact]
    public void Join_and_leave_messages_name_the_player_in_the_chosen_language()
    {
        var game = Bob();
        // The second join of u2 comes after both earlier rows were removed.
        game.Play(Online + "click FindGame;wait 1;peer join u2 Ann 1;peer join u3 Ivy 2;wait 1.5;peer leave u2;peer leave u3;peer join u2 Ann 1;wait 1.5;peer leave u2;wait 0.5;screen",
            "--language", "ChineseTraditional");
        // The composed text is no key of the language file: shown as it is.
        Assert.Contains("Message(Clone)#1 \"Ann 加入了\"", game.Screen);
        Assert.Contains("Message(Clone)#3 \"Ann 離開了\"", game.Screen);
        // Ann's row went, though rows the list took back earlier were Ann's and Ivy's.
        Assert.DoesNotContain("\"Ann\"", game.Screen);
    }

    [Fact]
    public void A_joiner_is_no_host_until_the_host_leaves()
    {
        var game = Bob();
        // Ann already holds r1, so FindGame joins it as the second player and Ann stays host. When
        // she leaves, we become host and get StartGame.
        game.Play("peer join u2 Ann 1 r1;" + Online + "click FindGame;wait 1;screen;peer leave u2;wait 1.5;screen");
        Assert.Contains("joined room r1 (2 players)", game.Output);
        var before = Screens(game)[0];
        Assert.Contains("RoomRow(Clone)#1 \"Ann\"", before);
        Assert.DoesNotContain("StartGame", before);
        Assert.DoesNotContain("PrivateToggle", before);
        Assert.Contains("Ann left", game.Screen);
        Assert.Contains("StartGame \"Start Game\" (button)", game.Screen);
        Assert.DoesNotContain("\"Ann\"", game.Screen);
    }

    [Fact]
    public void Joining_a_started_game_enters_it_at_once()
    {
        var game = Bob();
        // r1 is marked started and u2 is put in zone 0 before we connect, so joining goes straight
        // into the game.
        game.Play("peer join u2 Ann 1 r1;peer room r1 started true;peer set u2 zone 0;" + Online + "click FindGame;wait 2;screen;"
            + "peer instantiate Slime 106 0 0;move Player(Clone) -3 4;click Attack;peer call Forest RPCNodeTakeDamage -1 2;peer call Slime(Clone) RpcAttack 1 true;wait 0.5;screen");
        Assert.Contains("GameHUD:", game.Screen);
        Assert.DoesNotContain("MultiplayerMenu", game.Screen);
        // The first dump, right after joining, already has the host's player in it.
        Assert.Contains("Player(u2) (0, 0, 0) player u2 (remote)", Screens(game)[0]);
        // In the host's zone: the host's enemy, and our own nodes under the ids the host's hits carry.
        Assert.Contains("Slime(Clone) (106, 0, 0) enemy hp 12", game.Screen);
        Assert.Contains("Tree(Clone) (102, 0, -5) resource hp 2", game.Screen);
        // The host's enemy hit the host: that leaves our HUD, status and analytics alone.
        Assert.Contains("label \"20/20\"", game.Screen);
        Assert.DoesNotContain("Poisoned", game.Screen);
        Assert.DoesNotContain("[analytics] Dead", game.Output);
    }

    [Fact]
    public void A_full_game_cannot_be_joined_and_find_game_makes_a_new_room_instead()
    {
        var game = Bob();
        // Accepting u2's request makes Ann a friend. u2 to u5 then fill r1 with four players,
        // which the test expects to be full. Join from the friends list targets r1, and FindGame
        // afterwards creates room1.
        game.Play("peer request u2 Ann;wait 0.5;click Accept;peer join u2 Ann 1 r1;peer join u3 C 0 r1;peer join u4 D 0 r1;peer join u5 E 0 r1;"
            + Online + "click MultiplayerMenu/Friends;wait 0.5;click Join;wait 1;screen;click HideFriends;click FindGame;wait 1");
        Assert.Contains("Message(Clone)#2 \"The game is full\"", game.Screen);
        Assert.Contains("[network] created room room1", game.Output);
        Assert.DoesNotContain("[network] joined room r1", game.Output);
        // Joined from the friends list: in the room, Hide goes with the list.
        game.Play("peer join u2 Ann 1 r1;" + Online + "click MultiplayerMenu/Friends;wait 0.5;click Join;wait 1;screen");
        Assert.Contains("RoomRow(Clone)#2 \"Bob\"", game.Screen);
        Assert.DoesNotContain("HideFriends", game.Screen);
    }

    [Fact]
    public void The_game_ends_when_the_last_living_player_leaves_the_dead()
    {
        var game = Bob();
        // u3 is dead, u2 alive; we die in the forest and step away from the enemies.
        game.Play(Online + "click CreatePrivate;wait 1;peer join u2 Ann 1;peer join u3 Cy 0;peer set u3 dead 1;wait 1.5;click StartGame;wait 2;"
            + ServicesTests.DieInForest + "move Player(Clone) 140 0;wait 2;screen;peer leave u2;wait 1;screen");
        // In the first dump we are dead but Ann is alive, so the game goes on. Once she leaves,
        // only dead players remain and RPCGameOver is sent.
        var before = Screens(game)[0];
        Assert.Matches("Player\\(Clone\\) .* dead", before);
        Assert.DoesNotContain("Gameover:", before);
        Assert.Contains("[rpc to others] Player(Clone).RPCGameOver()", game.Output);
        Assert.Contains("Gameover:", game.Screen);
        // Everyone else already dead: our death ends it for all at once.
        game.Play(Online + "click CreatePrivate;wait 1;peer join u2 Ann 1;peer set u2 dead 1;wait 1.5;click StartGame;wait 2;" + ServicesTests.DieInForest + "screen");
        Assert.Contains("[rpc to others] Player(Clone).RPCGameOver()", game.Output);
        Assert.Contains("Gameover:", game.Screen);
    }

    [Fact]
    public void A_teammate_standing_by_revives_a_dead_player_after_a_count_of_three()
    {
        var game = Bob();
        // Ann stands 0.5 away from our body. One second into the count of three the counter reads
        // "2", and three seconds later we are back at full health.
        game.Play(Online + "click CreatePrivate;wait 1;peer join u2 Ann 1;wait 1.5;click StartGame;wait 2;" + ServicesTests.DieInForest
            + "move Player(Clone) 140 0;move Player(u2) 139.5 0;wait 1;screen;wait 3;screen;move Player(u2) 130 0;peer call Slime(Clone) RpcAttack 1 true;"
            + string.Concat(Enumerable.Repeat("peer call Slime(Clone) RpcAttack 1 false;", 10)) + "wait 1;move Player(u2) 139.5 0;wait 1;screen;wait 3;peer call Slime(Clone) RpcAttack 1 true;screen");
        var s = Screens(game);
        // As host we spawn the forest enemy and send its creation to the others.
        Assert.Contains("[rpc to others] instantiate Slime (106, 0, 0) 0", game.Output);
        Assert.Contains("counter (140, 0, 0) \"2\"", s[0]);
        Assert.Contains("Player(Clone) (140, 0, 0) player hp 20/20", s[1]);
        // Dead again, poisoned: the teammate revives again, and the poison went with the death.
        Assert.Contains("counter (140, 0, 0) \"2\"", s[2]);
        Assert.Contains("Poisoned \"Poisoned\"", game.Screen);
        // Revived by an ad while a teammate counted: the next death, the teammate still close, is
        // counted down and revived again.
        game.Play(Online + "click CreatePrivate;wait 1;peer join u2 Ann 1;peer set u2 dead 1;wait 1.5;click StartGame;wait 2;" + ServicesTests.DieInForest
            + "move Player(Clone) 140 0;peer set u2 dead 0;move Player(u2) 140 1;wait 1.5;click AdRevive;wait 0.5;"
            + string.Concat(Enumerable.Repeat("peer call Slime(Clone) RpcAttack 1 false;", 10)) + "wait 4;screen");
        Assert.Contains("Player(Clone) (140, 0, 0) player hp 20/20", game.Screen);
    }

    [Fact]
    public void Leaving_the_room_and_disconnecting_clear_the_room()
    {
        var game = Bob();
        // CreatePrivate makes room1, and LeaveRoom returns to the Find Game screen without room
        // rows.
        game.Play(Online + "click CreatePrivate;wait 1;click LeaveRoom;wait 0.5;screen");
        Assert.Contains("[network] left room room1", game.Output);
        Assert.Contains("FindGame \"Find Game\" (button)", game.Screen);
        Assert.DoesNotContain("RoomRow", game.Screen);
        // Disconnect goes back to the main menu and closes the multiplayer menu.
        game.Play(Online + "click CreatePrivate;wait 1;click Disconnect;wait 0.5;screen");
        Assert.Contains("[network] disconnected", game.Output);
        Assert.Contains("MainMenu:", game.Screen);
        Assert.DoesNotContain("MultiplayerMenu", game.Screen);
        // Back online, no row or Disconnect button is left from the old room.
        game.Play(Online + "click CreatePrivate;wait 1;click Disconnect;wait 0.5;" + Online + "screen");
        Assert.DoesNotContain("RoomRow", game.Screen);
        Assert.DoesNotContain("Disconnect", game.Screen);
    }

    [Fact]
    public void Without_a_network_the_connection_fails_with_a_message()
    {
        var game = Bob();
        // With "--network false" the connection attempt fails: a message is shown and no loading
        // screen is left open.
        game.Play(Online + "screen", "--network", "false");
        Assert.Contains("Message(Clone) \"Check your connection\"", game.Screen);
        Assert.DoesNotContain("[network] connected", game.Output);
        Assert.DoesNotContain("Loading", game.Screen);
    }
}
