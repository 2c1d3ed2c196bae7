// Stand-in for the engine's messaging: finds message methods by name through reflection (private ones and those of base classes too) and fills unset engine-typed fields of scene scripts; also the host's output (Log), its settings (Settings) and the console's pointer (Pointer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The most derived method of that name taking argCount parameters (or fewer, for an optional argument).</summary>
        public static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(Flags).Where(x => x.Name == name && !x.IsGenericMethod)
                    .OrderBy(x => x.GetParameters().Length == argCount ? 0 : 1)
                    .FirstOrDefault(x => x.GetParameters().Length == argCount
                        || (x.GetParameters().Length > argCount && x.GetParameters().Skip(argCount).All(p => p.HasDefaultValue))
                        || (argCount > 0 && x.GetParameters().Length == 0));
            cache[key] = m;
            return m;
        }

        /// <summary>Calls the message if the behaviour has it; an exception is logged and the frame goes on, as in the engine.</summary>
        public static bool Call(object target, string name, params object[] args)
        {
            args = args ?? new object[0];
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return false;
            var ps = m.GetParameters();
            var full = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) full[i] = i < args.Length ? args[i] : ps[i].DefaultValue;
            try { m.Invoke(target, full); }
            catch (TargetInvocationException e) { Log.Exception(e.InnerException); }
            return true;
        }
    }

    /// <summary>
    /// Reference fields of engine types (GameObject, Transform, Image, Text, TMP text, Button, InputField, Slider, Animator)
    /// that the scene leaves unset are filled, before Awake, with a new child named after the field, so panels need not be wired line by line.
    /// </summary>
    public static class AutoFill
    {
        static readonly Type[] Filled = { typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Image), typeof(Text), typeof(TextMeshProUGUI), typeof(TextMeshPro), typeof(Button), typeof(InputField), typeof(Slider), typeof(Animator) };

        /// <summary>Fills the whole tree, inactive parts included, as a saved scene would hold them.</summary>
        public static void FillTree(GameObject root)
        {
            foreach (var b in root.GetComponentsInChildren<MonoBehaviour>(true)) Fill(b);
        }

        internal static void Fill(MonoBehaviour b)
        {
            if (b.GetType().Assembly == typeof(AutoFill).Assembly) return;
            foreach (var f in UnityEngine.Object.SerializedFields(b.GetType()))
            {
                if (!Filled.Contains(f.FieldType) || !(f.GetValue(b) is null)) continue;
                var child = new GameObject(f.Name, true, true);
                child.transform.SetParent(b.transform, false);
                object value = child;
                if (typeof(Transform).IsAssignableFrom(f.FieldType)) value = child.transform;
                else if (f.FieldType != typeof(GameObject)) value = child.AddComponent(f.FieldType);
                f.SetValue(b, value);
            }
        }
    }

    public static class Log
    {
        public static void Write(string line) { System.Console.WriteLine(line); }

        public static void Error(string line) { Write("[error] " + line); }

        public static void Exception(Exception e) { Error(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }

    public static class Settings
    {
        public static string DataPath = "data";
        /// <summary>Folder of the language files "<code>.txt" read by SmartLocalization's LanguageManager.</summary>
        public static string LanguageFolder = "lang";
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage SystemLanguage = SystemLanguage.English;
        /// <summary>Whether the network stand-in can reach its cloud; off, connecting fails.</summary>
        public static bool NetworkUp = true;
        /// <summary>The web stand-in's check answer: the current game version and whether an update is required.</summary>
        public static string ServerVersion = "1.7";
        public static bool NeedUpdate = false;
        /// <summary>File whose first line the web stand-in answers to /promo.</summary>
        public static string PromoFile = "promo.txt";
        public static string StoreFile = "store.txt";
    }

    /// <summary>The console's pointer: where it is and whether a release lands over the UI.</summary>
    public static class Pointer
    {
        public static bool OverUI = true;
        public static Vector3 Position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }
}
