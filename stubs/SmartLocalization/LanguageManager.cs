// Stand-in for SmartLocalization: one plain "KEY=text" file a language, lang/<code>.txt beside the
// game; English is the default.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		private static LanguageManager m_instance;
		private Dictionary<string, string> m_texts = new Dictionary<string, string>();

		public bool VerboseLogging;
		public string defaultLanguage = "en";

		public static LanguageManager Instance
		{
			get {
				if (m_instance == null) {
					m_instance = new LanguageManager();
				}
				return m_instance;
			}
		}

		// the manager lives outside the scenes here, so it is kept anyway
		public static void SetDontDestroyOnLoad()
		{
		}

		private static string file(string a_language)
		{
			return Path.Combine(AppContext.BaseDirectory, "lang", a_language + ".txt");
		}

		public bool IsLanguageSupported(string a_language)
		{
			return File.Exists(file(a_language));
		}

		public void ChangeLanguage(string a_language)
		{
			m_texts.Clear();
			foreach (string line in File.ReadAllLines(file(a_language))) {
				int separator = line.IndexOf('=');
				if (separator > 0) {
					m_texts[line.Substring(0, separator)] = line.Substring(separator + 1);
				}
			}
		}

		public string GetTextValue(string a_key)
		{
			string text;
			if (!m_texts.TryGetValue(a_key, out text) && VerboseLogging) {
				Debug.Log("LanguageManager: no text for key " + a_key);
			}
			return text;
		}
	}
}
