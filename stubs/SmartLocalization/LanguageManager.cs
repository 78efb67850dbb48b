// Replacement of outside code: the SmartLocalization library's LanguageManager, written from the
// game's calls. It reads Resources/Localization/<code>.json, a flat JSON object of key to text.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    /// <summary>The culture of the loaded language; nativeName comes from .NET's neutral culture.</summary>
    public class SmartCultureInfo
    {
        public string nativeName;
    }

    public class LanguageManager
    {
        static LanguageManager instance;

        Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new LanguageManager();
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        /// <summary>Loads the language's texts, then tells every listener; an unknown code keeps the current one.</summary>
        public void ChangeLanguage(string languageCode)
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (asset == null)
            {
                Debug.LogError("LanguageManager: no Localization/" + languageCode);
                return;
            }
            texts = JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
            CurrentlyLoadedCulture = new SmartCultureInfo { nativeName = new CultureInfo(languageCode).NativeName };
            if (OnChangeLanguage != null) OnChangeLanguage(this);
        }

        /// <summary>The text of the key in the loaded language, or null when it has none.</summary>
        public string GetTextValue(string key)
        {
            string text;
            if (texts.TryGetValue(key, out text)) return text;
            Debug.LogError("LanguageManager: no text for " + key);
            return null;
        }
    }
}
