/*
 * Checks ES2 round trips through the Game helpers in the test process and the Unix timestamp
 * conversions in Helpers. Also checks that a friend's changed nickname is kept in the program's
 * saved preferences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>Save data helpers in the test process (ES2 in a game's temp folder), and what the saves keep between runs.</summary>
public class SaveTests
{
    [Fact]
    public void Save_data_helpers()
    {
        var game = new Game();
        game.Save(new DData(3, 7), "data.es?tag=one");
        game.Save(new List<DData> { new DData(1, 2), new DData(-5, 40000) }, "data.es?tag=list");
        var one = game.Load<DData>("data.es?tag=one");
        Assert.Equal((3, 7), (one.i, one.q));
        var list = game.Load<List<DData>>("data.es?tag=list");
        Assert.Equal(new[] { (1, 2), (-5, 40000) }, list.ConvertAll(d => (d.i, d.q)));

        // 1483228800 is the Unix time in seconds of 2017-01-01 00:00 UTC.
        Assert.Equal(1483228800d, Helpers.ConvertToUnixTimestamp(new DateTime(2017, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
        Assert.Equal(new DateTime(2017, 1, 1, 0, 0, 30), Helpers.ConvertFromUnixTimestamp(1483228830));
        // The range of -2 to 0 allows for the clock ticking into a new second between the two
        // reads.
        Assert.InRange(Helpers.GetTimeStamp() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 0);
    }

    [Fact]
    public void A_timestamp_read_back_converts_to_the_same_timestamp_in_any_time_zone()
    {
        DateTime read = Helpers.ConvertFromUnixTimestamp(1483228830);
        Assert.Equal(1483228830d, Helpers.ConvertToUnixTimestamp(read));
        // Marked as UTC, or ConvertToUnixTimestamp takes it for local time and shifts it by the zone (8 h in Taipei).
        Assert.Equal(DateTimeKind.Utc, read.Kind);
    }

    [Fact]
    public void A_friend_met_under_a_new_nickname_is_kept_under_it()
    {
        var game = new Game().Hero("Bob", 0, (1, 5));
        // u2 is accepted as a friend under "Ann", then joins the room as "Anna".
        game.Play("peer request u2 Ann;wait 0.5;click Accept;" + NetworkTests.Online + "click FindGame;wait 1;peer join u2 Anna 1;wait 1.5;screen");
        // Only the part from "Room:" on is searched. u2 is already a friend, so no Add Friend
        // button is shown for that row.
        Assert.DoesNotContain("AddFriend \"Add Friend\"", game.Screen.Substring(game.Screen.IndexOf("Room:")));
        game.Play(NetworkTests.Online + "click MultiplayerMenu/Friends;wait 0.5;screen");
        Assert.Matches("title \"u2\"\\s+onlineIcon \\[Offline\\]\\s+nickname \"Anna\"", game.Screen);
        // The saved friend entry joins u2 and Anna with %09, the percent-encoded tab.
        Assert.Contains("u2%09Anna", File.ReadAllText(Path.Combine(game.Data, "playerprefs.txt")));
    }
}
