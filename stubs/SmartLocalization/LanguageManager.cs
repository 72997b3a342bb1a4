// Stand-in for Smart Localization's LanguageManager (SmartLocalization): reads Resources "AvailableCultures" and "Language.<code>".
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager : MonoBehaviour
	{
		static LanguageManager instance;

		public ChangeLanguageEventHandler OnChangeLanguage;

		List<SmartCultureInfo> availableCultures = new List<SmartCultureInfo>();
		Dictionary<string, string> texts = new Dictionary<string, string>();

		// Created on first use and kept across scene loads.
		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("LanguageManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<LanguageManager>();
					instance.ReadAvailableCultures();
				}
				return instance;
			}
		}

		public static bool HasInstance
		{
			get { return instance != null; }
		}

		// The XML text asset at that Resources path; null (logged) when missing.
		static XmlDocument ReadXml(string path)
		{
			TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));
			if (asset == null)
			{
				Debug.LogError("LanguageManager: " + path + " not found in Resources");
				return null;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(asset.text);
			return doc;
		}

		// <SmartCultureInfoCollection><CultureInfo><languageCode>en</languageCode>...</CultureInfo>...</SmartCultureInfoCollection>
		void ReadAvailableCultures()
		{
			XmlDocument doc = ReadXml("AvailableCultures");
			if (doc == null)
				return;
			foreach (XmlNode node in doc.SelectNodes("//CultureInfo"))
			{
				SmartCultureInfo info = new SmartCultureInfo();
				// Only languageCode is read from each entry, so any other culture fields stay at
				// their defaults, while the library's culture entries also carry English and
				// native names and a right-to-left flag.
				info.languageCode = node.SelectSingleNode("languageCode")?.InnerText;
				availableCultures.Add(info);
			}
		}

		// Loads "Language.<code>" (resx-like: <data name="key"><value>text</value></data>) and raises OnChangeLanguage.
		public void ChangeLanguage(string languageCode)
		{
			XmlDocument doc = ReadXml("Language." + languageCode);
			if (doc == null)
				return;
			texts.Clear();
			foreach (XmlNode node in doc.SelectNodes("//data"))
			{
				XmlNode value = node.SelectSingleNode("value");
				texts[node.Attributes["name"].Value] = value != null ? value.InnerText : "";
			}
			if (OnChangeLanguage != null)
				OnChangeLanguage(this);
		}

		public string GetTextValue(string key)
		{
			string value;
			return texts.TryGetValue(key, out value) ? value : null;
		}

		public bool HasKey(string key)
		{
			return texts.ContainsKey(key);
		}

		// The system's UI culture, if AvailableCultures lists its language; else null.
		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			foreach (SmartCultureInfo info in availableCultures)
			{
				if (info.languageCode == code)
					return info;
			}
			return null;
		}
	}
}
