// Replacement for I2 Localization (I2.Loc): terms looked up in the table shipped as Localization/terms.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>Table file beside the app: { languageCode: { term: text } }.</summary>
        public static string TableFile = Path.Combine(AppContext.BaseDirectory, "Localization", "terms.json");

        public static string CurrentLanguageCode = "en";

        private static Dictionary<string, Dictionary<string, string>> table;

        static LocalizationManager() { Engine.Resetting += () => CurrentLanguageCode = "en"; }

        /// <summary>The text of term in the current language, or null when the table lacks it.</summary>
        public static string GetTermTranslation(string term)
        {
            if (table == null)
            {
                if (File.Exists(TableFile))
                    table = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(TableFile));
                else
                {
                    Debug.LogWarning("Localization table not found: " + TableFile);
                    table = new Dictionary<string, Dictionary<string, string>>();
                }
            }
            return term != null && table.TryGetValue(CurrentLanguageCode, out var terms) && terms.TryGetValue(term, out var text) ? text : null;
        }
    }

    public static class ScriptLocalization
    {
        /// <summary>A missing term returns the term itself (real I2 returns empty), so logs and labels still show what was asked.</summary>
        public static string Get(string term)
        {
            return LocalizationManager.GetTermTranslation(term) ?? term;
        }

        public static string GetFirstCapital(string term)
        {
            string text = Get(term);
            return string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
        }
    }

    /// <summary>Shows its term's text on the Text beside it.</summary>
    public class Localize : MonoBehaviour
    {
        public string mTerm;

        public string Term
        {
            get { return mTerm; }
            set
            {
                mTerm = value;
                OnLocalize();
            }
        }

        private void Start()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            Text text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(mTerm))
                text.text = ScriptLocalization.Get(mTerm);
        }
    }
}
