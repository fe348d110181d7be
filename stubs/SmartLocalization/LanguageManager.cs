// Stands in for SmartLocalization's LanguageManager. Working replacement written from the game's
// calls (LanguageManager.Instance.GetTextValue(key)): it reads the one English language file
//   src/Resources/Localization/English.json
// a flat JSON object of key -> text, e.g. { "Mission": "Mission", "TimeSeconds": "{0} s" },
// copied beside the build output and read, like Resources.Load's assets, from Resources/Localization/English.json
// beside the running program (AppContext.BaseDirectory) or beside the Game assembly.
// A key the file does not hold gives null.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SmartLocalization
{
	public class LanguageManager
	{
		private static LanguageManager _instance;

		private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LanguageManager(UnityEngine.Resources.FindFile("Localization/English.json"));
				}
				return _instance;
			}
		}

		private LanguageManager(string path)
		{
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty property in document.RootElement.EnumerateObject())
				{
					_texts[property.Name] = property.Value.GetString();
				}
			}
		}

		/// <summary>The English text of the key; null for a key the language file does not hold.</summary>
		public string GetTextValue(string key)
		{
			string text;
			if (key != null && _texts.TryGetValue(key, out text))
			{
				return text;
			}
			return null;
		}
	}
}
