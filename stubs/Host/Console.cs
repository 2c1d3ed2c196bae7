// Stand-in for the player's hands and eyes: typed commands (click, type, pointer, move, wait, screen, peer, quit) run between frames, and "screen" prints what a person would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Console
    {
        /// <summary>More commands by first word (the network stand-in adds "peer").</summary>
        public static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();
        /// <summary>The UI root; "screen" prints its active panels.</summary>
        public static Transform UiRoot;
        /// <summary>Where the player is; "screen" lists world objects near it.</summary>
        public static Func<Transform> Focus = () => null;
        /// <summary>Extra words about a world object (hit points…), or null to leave it out.</summary>
        public static Func<GameObject, string> Describe = g => null;
        public const float AfterCommand = 0.1f;
        /// <summary>Set by Application.Quit: no command runs after the one that quit.</summary>
        public static bool Quitting;
        const float WalkSpeed = 5f, Near = 12f;

        public static void Run(TextReader input)
        {
            string line;
            while (!Quitting && (line = input.ReadLine()) != null)
                if (!Execute(line)) break;
        }

        /// <summary>Runs one command, then lets the game run a moment. False on "quit".</summary>
        public static bool Execute(string line)
        {
            var words = Split(line);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            var args = words.Skip(1).ToArray();
            try
            {
                switch (words[0])
                {
                    case "quit": return false;
                    case "click": Click(args); break;
                    case "pointer": PointerAt(args); break;
                    case "type": (Find(args[0]).GetComponent<InputField>() ?? throw new ArgumentException(args[0] + " is no input field")).text = string.Join(" ", args.Skip(1)); break;
                    case "move": Move(args); break;
                    case "wait": Engine.Run(Number(args[0])); return true;
                    case "screen": Log.Write(Screen()); return true;
                    default:
                        if (Commands.TryGetValue(words[0], out var command)) command(args);
                        else Log.Write("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                Log.Write("? " + e.Message);
            }
            Engine.Run(AfterCommand);
            return true;
        }

        static string[] Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (char c in line.Trim())
            {
                if (c == '"') quoted = !quoted;
                else if (c == ' ' && !quoted) { if (sb.Length > 0) words.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(c);
            }
            if (sb.Length > 0) words.Add(sb.ToString());
            return words.ToArray();
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>A name or a path "a/b/c" (the last names of the object's path); the first active match, or with "#k" the k-th (as "screen" numbers same-named objects).</summary>
        public static GameObject Find(string path)
        {
            int rank = 0, mark = path.LastIndexOf('#');
            if (mark > 0 && int.TryParse(path.Substring(mark + 1), out rank)) path = path.Substring(0, mark);
            var parts = path.Split('/');
            var named = Engine.All().Where(g => g.activeInHierarchy && g.name == parts[parts.Length - 1]).ToList();
            for (int k = 0; k < named.Count; k++)
            {
                var t = named[k].transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (rank == 0 || k + 1 == rank)) return named[k];
            }
            throw new ArgumentException("no active object " + path + (rank > 0 ? "#" + rank : ""));
        }

        /// <summary>The name "screen" shows: with "#k" when several active objects share it and it can be clicked or typed into.</summary>
        static string Shown(GameObject go)
        {
            if (!go.components.Any(c => c is Button || c is InputField || (c is MonoBehaviour && c.GetType().Assembly != typeof(Console).Assembly))) return go.name;
            var named = Engine.All().Where(g => g.activeInHierarchy && g.name == go.name).ToList();
            return named.Count > 1 ? go.name + "#" + (named.IndexOf(go) + 1) : go.name;
        }

        /// <summary>The pointer handlers of the game's UI scripts: the only methods "click" may call.</summary>
        static readonly string[] PointerHandlers = { "Enter", "Exit", "Down", "Up" };

        /// <summary>Without a method: a button's click. With one: a pointer handler on the UI object's behaviours.</summary>
        static void Click(string[] args)
        {
            var go = Find(args[0]);
            if (args.Length == 1)
            {
                var button = go.GetComponent<Button>();
                if (button == null) throw new ArgumentException(args[0] + " is no button");
                if (!button.interactable) Log.Write(args[0] + " is not interactable");
                else try { button.onClick.Invoke(); } catch (Exception e) { Log.Exception(e); }
                return;
            }
            if (args.Length > 2 || !PointerHandlers.Contains(args[1]) || UiRoot == null || !IsUnder(go.transform, UiRoot))
                throw new ArgumentException("click <object> takes only Enter, Exit, Down or Up, on an object of the UI");
            foreach (var b in go.components.OfType<MonoBehaviour>())
            {
                var m = b.GetType().GetMethod(args[1], BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(b, null); }
                catch (TargetInvocationException e) { Log.Exception(e.InnerException); }
                return;
            }
            throw new ArgumentException("no method " + args[1] + " on " + args[0]);
        }

        static void PointerAt(string[] args)
        {
            if (args[0] == "ui") Pointer.OverUI = true;
            else if (args[0] == "world") Pointer.OverUI = false;
            else throw new ArgumentException("pointer ui|world [x y]");
            if (args.Length >= 3) Pointer.Position = new Vector3(Number(args[1]), Number(args[2]), 0);
        }

        /// <summary>Walks the object to (x, y) at a steady pace, frame by frame, so triggers on the way fire.</summary>
        static void Move(string[] args)
        {
            var t = Find(args[0]).transform;
            var target = new Vector3(Number(args[1]), Number(args[2]), t.position.z);
            for (int i = 0; i < 3000 && t != null && Vector3.Distance(t.position, target) > 0.01f; i++)
            {
                var p = t.position;
                var step = WalkSpeed * Engine.DeltaTime;
                t.position = Vector3.Distance(p, target) <= step ? target : p + (target - p).normalized * step;
                Engine.Step();
            }
        }

        /// <summary>The active panels with their texts, images and buttons; then the world objects near the player.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "== screen at {0:0.00}s ==", Time.time));
            if (UiRoot != null && UiRoot.gameObject.activeInHierarchy)
                foreach (var child in UiRoot.children.ToArray())
                    foreach (var l in Panel(child)) sb.AppendLine(l);
            var focus = Focus();
            if (focus != null)
            {
                sb.AppendLine("-- world near " + focus.name + " " + focus.position + " --");
                foreach (var go in Engine.All())
                {
                    if (!go.activeInHierarchy || (UiRoot != null && IsUnder(go.transform, UiRoot))) continue;
                    if (Vector2.Distance(go.transform.position, focus.position) > Near) continue;
                    var info = Describe(go);
                    if (info != null) sb.AppendLine("  " + Shown(go) + " " + go.transform.position + (info.Length > 0 ? " " + info : ""));
                }
            }
            return sb.ToString().TrimEnd();
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        /// <summary>An active object's lines: its own (when it shows something) or a "name:" header over what its children show.</summary>
        static List<string> Panel(Transform t)
        {
            var lines = new List<string>();
            if (!t.gameObject.activeSelf) return lines;
            var shown = Show(t.gameObject);
            var inner = new List<string>();
            foreach (var child in t.children.ToArray())
                if (!(shown != null && child.name == "Text" && t.GetComponent<Button>() != null)) inner.AddRange(Panel(child));
            if (shown == null && inner.Count == 0) return lines;
            lines.Add((shown != null ? Shown(t.gameObject) : t.name) + (shown ?? ":"));
            lines.AddRange(inner.Select(l => "  " + l));
            return lines;
        }

        /// <summary>What one UI object shows, or null when it shows nothing itself.</summary>
        static string Show(GameObject go)
        {
            var parts = new List<string>();
            foreach (var c in go.components)
            {
                if (c is TMP_Text tmp && tmp.enabled && tmp.text.Length > 0) parts.Add("\"" + tmp.text + "\"");
                else if (c is Text text && text.enabled && text.text.Length > 0) parts.Add("\"" + text.text + "\"");
                else if (c is Image img && img.enabled && img.sprite != null) parts.Add("[" + img.sprite.name + "]");
                else if (c is InputField field) parts.Add("<input \"" + field.text + "\">");
                else if (c is Button button)
                {
                    var label = go.transform.Find("Text");
                    var caption = label == null ? null : label.GetComponent<TMP_Text>();
                    parts.Add((caption != null && caption.text.Length > 0 ? "\"" + caption.text + "\" " : "") + (button.interactable ? "(button)" : "(button, off)"));
                }
            }
            return parts.Count == 0 ? null : " " + string.Join(" ", parts);
        }
    }
}
