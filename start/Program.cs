// The program: reads the settings, starts the web stand-in, builds the scene and hands the game to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Start(Settings(args));
        Host.Console.Run(System.Console.In);
        Host.WebServer.Stop();
    }

    /// <summary>settings.txt beside the program ("key = value" lines), then "--key value" pairs from the command line.</summary>
    public static Dictionary<string, string> Settings(string[] args)
    {
        var settings = new Dictionary<string, string>();
        var file = Path.Combine(AppContext.BaseDirectory, "settings.txt");
        if (File.Exists(file))
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var pair = line.Split('=', 2);
                settings[pair[0].Trim()] = pair[1].Trim();
            }
        for (int i = 0; i + 1 < args.Length; i += 2)
            settings[args[i].TrimStart('-')] = args[i + 1];
        return settings;
    }

    /// <summary>Applies the settings, starts the web stand-in and builds the scene; returns the game.</summary>
    public static GameController Start(Dictionary<string, string> settings)
    {
        string Get(string key, string fallback) => settings.TryGetValue(key, out var v) ? v : fallback;
        Host.Settings.DataPath = Path.GetFullPath(Get("data", "data"));
        Host.Settings.Platform = Enum.Parse<RuntimePlatform>(Get("platform", "LinuxPlayer"));
        Host.Settings.SystemLanguage = Enum.Parse<SystemLanguage>(Get("language", "English"));
        Host.Settings.ServerVersion = Get("serverVersion", Definitions.VERSION);
        Host.Settings.NeedUpdate = bool.Parse(Get("needUpdate", "false"));
        Host.Settings.NetworkUp = bool.Parse(Get("network", "true"));
        Host.Settings.LanguageFolder = Path.Combine(AppContext.BaseDirectory, "lang");
        Host.Settings.PromoFile = Path.Combine(AppContext.BaseDirectory, "promo.txt");
        Host.Settings.StoreFile = Path.Combine(AppContext.BaseDirectory, "store.txt");
        if (settings.TryGetValue("seed", out var seed)) UnityEngine.Random.InitState(int.Parse(seed));
        Directory.CreateDirectory(Host.Settings.DataPath);
        var game = Scene.Build(Host.WebServer.Start());
        Host.Engine.Run(Host.Console.AfterCommand);
        return game;
    }
}
