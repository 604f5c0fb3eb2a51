// Stand-in for I2 Localization (I2.Loc.LocalizationManager): keeps the current language, starting on
// English (en), and the languages it has been given.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly List<string> languages = new List<string>();

        static LocalizationManager() { Reset(); }

        public static string CurrentLanguage { get; private set; }

        public static string CurrentLanguageCode { get; private set; }

        public static void SetLanguageAndCode(string LanguageName, string LanguageCode, bool RememberLanguage = true, bool Force = false)
        {
            CurrentLanguage = LanguageName;
            CurrentLanguageCode = LanguageCode;
            if (!languages.Contains(LanguageName)) languages.Add(LanguageName);
        }

        public static List<string> GetAllLanguages() { return new List<string>(languages); }

        internal static void Reset()
        {
            languages.Clear();
            SetLanguageAndCode("English", "en");
        }
    }
}
