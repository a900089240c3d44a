// Stand-in for the SmartLocalization plug-in's LanguageManager (texts read from src/Resources/SmartLocalizationLanguage/Language.<code>.xml).
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using UnityEngine.StandIn;

namespace SmartLocalization
{
	// A language file: <language code="es"><entry key="English text">translation</entry>...</language>; a language without one is not supported.
	public class LanguageManager
	{
		const string DefaultLanguage = "en";
		static LanguageManager _instance;
		Dictionary<string, string> _texts = new Dictionary<string, string>();

		static LanguageManager()
		{
			Engine.OnReset += () => _instance = null;
		}

		public static LanguageManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LanguageManager();
					_instance.ChangeLanguage(DefaultLanguage);
				}
				return _instance;
			}
		}

		public string LoadedLanguage { get; private set; }

		// The text of the key in the loaded language; null when the language has no such key.
		public string GetTextValue(string key)
		{
			string value;
			if (key != null && _texts.TryGetValue(key, out value))
				return value;
			Debug.LogWarning("LanguageManager: no key '" + key + "' for language " + LoadedLanguage);
			return null;
		}

		public bool IsLanguageSupported(string languageCode)
		{
			return Load(languageCode) != null;
		}

		public void ChangeLanguage(string languageCode)
		{
			TextAsset file = Load(languageCode);
			if (file == null)
			{
				Debug.LogWarning("LanguageManager: language " + languageCode + " is not supported");
				return;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(file.text);
			Dictionary<string, string> texts = new Dictionary<string, string>();
			foreach (XmlElement entry in doc.DocumentElement.GetElementsByTagName("entry"))
				texts[entry.GetAttribute("key")] = entry.InnerText;
			_texts = texts;
			LoadedLanguage = languageCode;
		}

		// The English name of the system's language without its region ("Spanish" for es-MX), from the current UI culture.
		public string GetSystemLanguageEnglishName()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			while (!culture.Parent.Equals(CultureInfo.InvariantCulture))
				culture = culture.Parent;
			return culture.EnglishName;
		}

		static TextAsset Load(string languageCode)
		{
			return string.IsNullOrEmpty(languageCode) ? null : Resources.Load<TextAsset>("SmartLocalizationLanguage/Language." + languageCode);
		}
	}
}
