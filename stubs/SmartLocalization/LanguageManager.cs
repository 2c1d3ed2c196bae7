// Replacement for Smart Localization: reads one "<code>.txt" file of key-TAB-value lines per language from the language folder and answers text lookups.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>Made on first use, with English loaded; no GameObject needed.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        /// <summary>Loads Settings.LanguageFolder/code.txt; blank lines and lines starting with '#' are skipped, "\n" in a value is a newline. A missing file means no keys.</summary>
        public void ChangeLanguage(string languageCode)
        {
            texts.Clear();
            string path = Path.Combine(Host.Settings.LanguageFolder, languageCode + ".txt");
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (line.Length == 0 || line.StartsWith("#") || tab < 0) continue;
                texts[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
            }
        }

        /// <summary>The text for the key in the current language, or null.</summary>
        public string GetTextValue(string key)
        {
            return texts.TryGetValue(key, out var value) ? value : null;
        }
    }
}
