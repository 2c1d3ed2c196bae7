/*
 * Localizes every TextMeshProUGUI text in the scene with SmartLocalization. Awake captures each
 * element's starting text as its lookup key and picks a language from PlayerPrefs or the system
 * language. Start and SwitchLanguage then rewrite each element from those keys, and an element
 * whose key has no translation gets the key text back.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;

public class LanguageController : MonoBehaviour {
	private TextMeshProUGUI[] textElements;
	private string[] languages = new string[3]{"en", "zh-CHT", "zh-CHS"};
	private LanguageManager lang;
	private string language = "en";
	private int currentLang;
	private string[] keyArray;
	private TMP_FontAsset englishFont;
	private TMP_FontAsset currentFont;
	
	void Awake() {
        FindAllTMP();
		// -1 means no choice has been stored yet, so the system language decides: Traditional
		// Chinese gives 1, Simplified Chinese gives 2, and anything else gives 0.
		currentLang = PlayerPrefs.GetInt("current_lang", -1);
        if (currentLang == -1) {
            if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                currentLang = 1;
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                currentLang = 2;
            }
            else
            {
                currentLang = 0;
            }
            PlayerPrefs.SetInt("current_lang", currentLang);
        }
		lang = LanguageManager.Instance;
		if (currentLang != 0) {
			// The stored index only grows, because SwitchLanguage never wraps it, so the modulo
			// maps it back into range: a stored 4 gives 4 % 3 = 1, which is "zh-CHT".
			language = languages[currentLang % languages.Length];
			lang.ChangeLanguage(language);
		}
	}

    private void FindAllTMP()
    {
        if(textElements == null)
        {
            // This runs before any translation, so keyArray holds the untranslated text.
            // FindObjectsOfTypeAll also returns inactive elements.
            textElements = Resources.FindObjectsOfTypeAll<TextMeshProUGUI>();
            keyArray = new string[textElements.Length];

            for (int i = 0; i < textElements.Length; i++)
            {
                if (englishFont == null)
                {
                    englishFont = textElements[i].font;
                }
                keyArray[i] = textElements[i].text;
            }
        }
    }

    void Start() {
		LanguageUpdate(true);
		MyAnalytics.LogSuccess("StartLang_" + language);
    }

    public void SwitchLanguage() {
		// Cycles through en, zh-CHT and zh-CHS: from 2 the index becomes 3, and 3 % 3 = 0 selects
		// "en".
		currentLang++;
		language = languages[currentLang % languages.Length];
		lang.ChangeLanguage(language);
		PlayerPrefs.SetInt("current_lang", currentLang);
		LanguageUpdate();
	}

	public string Translate(string str) {
		return lang.GetTextValue(str) == null ? str : lang.GetTextValue(str);
	}

	private void LanguageUpdate(bool init = false) {
		for(int i = 0; i < textElements.Length ; i++) {
			if (keyArray[i] == string.Empty)
				continue;
			var translated = lang.GetTextValue(keyArray[i]);
			if (translated == null) {
				textElements[i].text = keyArray[i];
				continue;
			}
			textElements[i].text = translated;
		}
	}
}
