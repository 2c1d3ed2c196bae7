// Stand-in for the engine's Application, PlayerPrefs (a file in the data folder), Resources, WWW (a real HTTP GET) and SceneManager (the type only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum SystemLanguage { English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public class Application
    {
        public static SystemLanguage systemLanguage { get { return Host.Settings.SystemLanguage; } }
        public static RuntimePlatform platform { get { return Host.Settings.Platform; } }
        public static string persistentDataPath { get { return Host.Settings.DataPath; } }

        /// <summary>No browser here: the URL is printed.</summary>
        public static void OpenURL(string url) { Host.Log.Write("[url opened] " + url); }

        /// <summary>Ends the program after the command that called it, as the console's "quit" does.</summary>
        public static void Quit() { Host.Console.Quitting = true; }
    }

    /// <summary>Kept in playerprefs.txt in the data folder, one "key\tvalue" line each.</summary>
    public sealed class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                var path = File;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = System.IO.File.Exists(path)
                        ? System.IO.File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static string File { get { return Path.Combine(Host.Settings.DataPath, "playerprefs.txt"); } }

        static void Set(string key, string value)
        {
            // Each Set rewrites the whole file at once, whereas Unity's PlayerPrefs writes to disk
            // on Save or on quit.
            Values[key] = value;
            Directory.CreateDirectory(Host.Settings.DataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? Uri.UnescapeDataString(v) : defaultValue; }
        public static void SetString(string key, string value) { Set(key, Uri.EscapeDataString(value ?? "")); }
    }

    public sealed class Resources
    {
        /// <summary>Every live component of T, active or not, prefabs included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            // Only components of the engine's objects are searched, so a T that is not a component
            // gives an empty array, whereas Unity's FindObjectsOfTypeAll also returns loaded
            // assets.
            return Host.Engine.All().SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    /// <summary>A real HTTP GET; yielding it in a coroutine waits for the answer.</summary>
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        byte[] data;
        string failure;
        bool finished;

        public WWW(string url)
        {
            this.url = url;
            try { request = client.GetAsync(url); }
            catch (Exception e) { failure = e.Message; finished = true; }
        }

        public string url { get; private set; }

        internal void WaitDone()
        {
            if (finished) return;
            try { request.Wait(); } catch (Exception) { }
            Finish();
        }

        void Finish()
        {
            finished = true;
            if (request.IsFaulted || request.IsCanceled) { failure = request.Exception == null ? "Request timeout" : request.Exception.GetBaseException().Message; return; }
            var response = request.Result;
            if (!response.IsSuccessStatusCode) { failure = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
            data = response.Content.ReadAsByteArrayAsync().Result;
        }

        /// <summary>
        /// Reading error, bytes or text blocks until the answer arrives or the ten-second timeout
        /// ends, whereas Unity's WWW does not block and is read once isDone is true.
        /// </summary>
        public string error { get { WaitDone(); return failure; } }
        public byte[] bytes { get { WaitDone(); return data ?? new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadPngSize(bytes); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The game names the namespace only; one type keeps it.</summary>
    public class SceneManager { }
}
