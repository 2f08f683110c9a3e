// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, prefs, log, random.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double m_time;

		public static float deltaTime = 1f / 60f;

		public static float time
		{
			get { return (float)m_time; }
		}
	}

	public static class Debug
	{
		public static void Log(object a_message)
		{
			Console.WriteLine(a_message);
		}
	}

	// ints kept in a plain "key=value" file
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> m_values = new Dictionary<string, int>();
		private static string m_path;

		public static string path
		{
			get { return m_path; }
			set {
				m_path = value;
				m_values.Clear();
				if (File.Exists(value)) {
					foreach (string line in File.ReadAllLines(value)) {
						string[] parts = line.Split('=');
						m_values[parts[0]] = int.Parse(parts[1], CultureInfo.InvariantCulture);
					}
				}
			}
		}

		public static int GetInt(string a_key, int a_default = 0)
		{
			int value;
			return m_values.TryGetValue(a_key, out value) ? value : a_default;
		}

		/// <summary>
		/// Every SetInt rewrites the whole file at once, whereas Unity writes PlayerPrefs to disk
		/// on Save or on quitting.
		/// </summary>
		public static void SetInt(string a_key, int a_value)
		{
			m_values[a_key] = a_value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_path)));
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in m_values) {
				lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(m_path, lines);
		}
	}

	public enum SystemLanguage { Arabic, Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

	public static class Application
	{
		public static string loadedLevelName;

		public static SystemLanguage systemLanguage
		{
			get {
				CultureInfo culture = CultureInfo.CurrentUICulture;
				switch (culture.TwoLetterISOLanguageName) {
					case "ar": return SystemLanguage.Arabic;
					case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "en": return SystemLanguage.English;
				}
				return SystemLanguage.Unknown;
			}
		}

		// the level is loaded at the end of the frame
		public static void LoadLevel(string a_name)
		{
			Engine.m_nextLevel = a_name;
		}

		public static void OpenURL(string a_url)
		{
			Console.WriteLine("open " + a_url);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size, whereas Unity reports the real screen or window size.
		/// </summary>
		public static int width = 768;
		public static int height = 1024;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public int fingerId;
		public Vector2 position;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;

		/// <summary>
		/// Always false, whereas Unity reports the real state of the button.
		/// </summary>
		public static bool GetMouseButton(int a_button)
		{
			return false;
		}
	}

	public static class Random
	{
		private static System.Random m_random = new System.Random();

		public static void InitState(int a_seed)
		{
			m_random = new System.Random(a_seed);
		}

		public static int Range(int a_min, int a_max)
		{
			return a_max > a_min ? m_random.Next(a_min, a_max) : a_min;
		}

		public static float Range(float a_min, float a_max)
		{
			// The maximum is never returned here, whereas Unity's float Range includes both ends.
			return a_min + (float)m_random.NextDouble() * (a_max - a_min);
		}

		public static float value
		{
			get { return (float)m_random.NextDouble(); }
		}
	}

	public static class LayerMask
	{
		// the project's layer names from layer 8 on, set by the host
		public static string[] userLayers = new string[0];

		public static int NameToLayer(string a_name)
		{
			// Only userLayers is searched, so built-in names such as Default give -1 here, whereas
			// Unity maps them to their layers.
			int index = Array.IndexOf(userLayers, a_name);
			return index < 0 ? -1 : 8 + index;
		}
	}

	public class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float a_seconds)
		{
			m_seconds = a_seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string a_header)
		{
		}
	}

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public enum FontStyle { Normal, Bold, Italic }

	public enum TextureFormat { RGB24 }
}

namespace UnityEngine.Serialization
{
	public class FormerlySerializedAsAttribute : System.Attribute
	{
		public FormerlySerializedAsAttribute(string a_oldName)
		{
		}
	}
}
