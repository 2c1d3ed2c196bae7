using System.Collections.Generic;
using System.Reflection;
using Xunit;

[CollectionDefinition("scene in the test process", DisableParallelization = true)]
public class SceneInProcess { }

/// <summary>
/// A memory editor cannot be typed at the console, so this one test builds the scene in the test
/// process (alone: no other test runs meanwhile) and alters the gem count as a cheat tool would.
/// </summary>
[Collection("scene in the test process")]
public class CheatTests
{
    [Fact]
    public void An_altered_gem_count_in_memory_flags_the_player()
    {
        var save = new Game().Hero();
        save.Save(7, "character.es?tag=gems");
        var game = Program.Start(new Dictionary<string, string> { ["data"] = save.Data });
        foreach (var command in Game.Solo.Split(';')) Host.Console.Execute(command);
        Assert.False(GameController.fingHacker);

        var field = typeof(GoodsController).GetField("gems", BindingFlags.NonPublic | BindingFlags.Instance);
        object gems = field.GetValue(game.goods);
        var hidden = gems.GetType().GetField("hiddenValue", BindingFlags.NonPublic | BindingFlags.Instance);
        hidden.SetValue(gems, (int)hidden.GetValue(gems) ^ 0x3f);
        field.SetValue(game.goods, gems);
        game.goods.AddGem(1);

        Assert.True(GameController.fingHacker);
        Assert.True(save.Exists("character.es?tag=confirmhack"));
    }
}
