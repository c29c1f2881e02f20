// Stand-in for the SmartLocalization library: a small working replacement that reads the game's
// language files, Resources/Languages/<code>.txt beside the program, one "key=value" a line.
using System.Globalization;

namespace SmartLocalization {

	/// <summary>A language the game ships a file for.</summary>
	public class SmartCultureInfo {
		public string languageCode;

		public SmartCultureInfo(string languageCode) {
			this.languageCode = languageCode;
		}
	}

	/// <summary>
	/// Texts of the current language; English at start. A key missing from the current language
	/// gives the English text, and a key missing there too gives the key itself.
	/// </summary>
	public class LanguageManager {
		static LanguageManager instance;
		public static LanguageManager Instance {
			get { return instance ??= new LanguageManager(); }
		}

		static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources", "Languages");

		Dictionary<string, string> english;
		Dictionary<string, string> current;

		LanguageManager() {
			english = Read("en");
			current = english;
		}

		static Dictionary<string, string> Read(string code) {
			var texts = new Dictionary<string, string>();
			string file = Path.Combine(Folder, code + ".txt");
			if (!File.Exists(file))
				return texts;
			foreach (string line in File.ReadAllLines(file)) {
				int eq = line.IndexOf('=');
				if (eq > 0)
					texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
			return texts;
		}

		public string GetTextValue(string key) {
			if (current.TryGetValue(key, out string text) || english.TryGetValue(key, out text))
				return text;
			return key;
		}

		/// <summary>Switches to the language of that code; an unknown code keeps the current one.</summary>
		public void ChangeLanguage(string languageCode) {
			if (File.Exists(Path.Combine(Folder, languageCode + ".txt")))
				current = languageCode == "en" ? english : Read(languageCode);
		}

		/// <summary>The process's UI culture, when the game has a file for its language; else null.</summary>
		public SmartCultureInfo GetDeviceCultureIfSupported() {
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return File.Exists(Path.Combine(Folder, code + ".txt")) ? new SmartCultureInfo(code) : null;
		}

		public int NumberOfSupportedLanguages {
			get { return GetSupportedLanguages().Count; }
		}

		/// <summary>English first, then the other languages by code.</summary>
		public List<SmartCultureInfo> GetSupportedLanguages() {
			if (!Directory.Exists(Folder))
				return new List<SmartCultureInfo>();
			return Directory.GetFiles(Folder, "*.txt")
				.Select(f => Path.GetFileNameWithoutExtension(f))
				.OrderBy(c => c == "en" ? "" : c, StringComparer.Ordinal)
				.Select(c => new SmartCultureInfo(c))
				.ToList();
		}
	}
}
