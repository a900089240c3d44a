/*
 * Forwards each localization query and language change to SmartLocalization's LanguageManager
 * singleton and holds no state of its own. Callers reach it through one lazily created shared
 * instance, so they never touch LanguageManager directly.
 */
using UnityEngine;

using SmartLocalization;

namespace MelriRia
{
    public class LocalizationManager
    {
        private static LocalizationManager instance;

        private LocalizationManager() { }

        /// <summary>
        /// The instance is created on first access with no locking, so concurrent first calls could
        /// each construct one.
        /// </summary>
        public static LocalizationManager sharedManager
        {
            get
            {
                if(instance == null)
                    instance = new LocalizationManager();
                return instance;
            }
        }

        public string GetTextValue(string rootLanguageText)
        {
            return LanguageManager.Instance.GetTextValue(rootLanguageText);
        }

        public bool IsLanguageSupported(string LanguageCode)
        {
            return LanguageManager.Instance.IsLanguageSupported(LanguageCode);
        }

        public string LoadedLanguage
        {
            get { return LanguageManager.Instance.LoadedLanguage; }
        }

        public void ChangeLanguage(string LanguageCode)
        {
            LanguageManager.Instance.ChangeLanguage(LanguageCode);
        }

        public string GetSystemLanguageEnglishName()
        {
            return LanguageManager.Instance.GetSystemLanguageEnglishName();
        }

    }

}
