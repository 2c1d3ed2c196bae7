using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the real program (start/) in its own process, as a player does: a fresh data folder, the
/// console commands on its input, and what it printed. Saves can be read and seeded in the folder.
/// </summary>
public sealed class Game
{
    static readonly string program = Path.Combine(AppContext.BaseDirectory, "Game.dll");
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public string Output = "";
    /// <summary>Environment variables of the runs, such as the locale.</summary>
    public readonly Dictionary<string, string> Environment = new();

    public Game() { Directory.CreateDirectory(Data); }

    /// <summary>Plays the commands (one per line) in a new run of the program; returns this run's output.</summary>
    public string Play(string commands, params string[] settings)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in new[] { program, "--data", Data, "--seed", "1" }.Concat(settings)) info.ArgumentList.Add(a);
        foreach (var e in Environment) info.Environment[e.Key] = e.Value;
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Output = output + error.Result;
        return Output;
    }

    /// <summary>A run's output cut at each "screen": [0] is what came before the first.</summary>
    public static string[] Screens(string output) => output.Split("== screen at");

    /// <summary>The last "screen" of the last run.</summary>
    public string Screen
    {
        get { int i = Output.LastIndexOf("== screen at"); return i < 0 ? "" : Output.Substring(i); }
    }

    /// <summary>Reads a save of the last run (an ES2 identifier such as "character.es?tag=gems").</summary>
    public T Load<T>(string identifier)
    {
        lock (program)
        {
            Host.Settings.DataPath = Data;
            return ES2.Load<T>(identifier);
        }
    }

    public bool Exists(string identifier)
    {
        lock (program)
        {
            Host.Settings.DataPath = Data;
            return ES2.Exists(identifier);
        }
    }

    public void Save<T>(T value, string identifier)
    {
        lock (program)
        {
            Host.Settings.DataPath = Data;
            ES2.Save(value, identifier);
        }
    }

    /// <summary>A hero in slot 0 with these (item id, quantity) pairs in the first inventory slots.</summary>
    public Game Hero(string nickname = "Bob", int race = 0, params (int id, int quantity)[] items)
    {
        Save(nickname, "hero0.es?tag=nickname");
        Save(race, "hero0.es?tag=race");
        Save(1, "hero0.es?tag=level");
        Save(0, "hero0.es?tag=pet");
        var list = Enumerable.Range(0, 25).Select(i => new InventoryItem { assetId = i < items.Length ? items[i].id : -1, quantity = i < items.Length ? items[i].quantity : 0 }).ToList();
        lock (program)
        {
            Host.Settings.DataPath = Data;
            ES2.Save(list, "character.es&tag=inventory_pSlot0");
        }
        return this;
    }

    /// <summary>The saved inventory of slot 0: (item id, quantity) per slot.</summary>
    public List<(int id, int quantity)> Inventory()
    {
        lock (program)
        {
            Host.Settings.DataPath = Data;
            return ES2.LoadList<InventoryItem>("character.es&tag=inventory_pSlot0").Select(i => (i.assetId, i.quantity)).ToList();
        }
    }

    /// <summary>Commands that pick slot 0's hero and start a solo game in town.</summary>
    public const string Solo = "click Play;click Slot0;click Solo;wait 1";
}
