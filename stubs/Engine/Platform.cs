// Plain stand-in for Unity's engine: the device and the app (PlayerPrefs, Application, SystemInfo, Debug,
// NetworkReachability, DeviceType).
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Kept in memory, read from EngineHost.PrefsPath on first use and written on Save(). The file is a
	/// JSON object of key to type-tagged value: "i:3", "f:0.5", "s:text".
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null)
					return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(EngineHost.PrefsPath))
					foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(EngineHost.PrefsPath)))
					{
						string v = kv.Value.Substring(2);
						prefs[kv.Key] = kv.Value[0] == 'i' ? int.Parse(v, CultureInfo.InvariantCulture) : kv.Value[0] == 'f' ? float.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return prefs;
			}
		}

		/// <summary>Forgets what is in memory, unsaved changes too; the next use reads the file again.</summary>
		internal static void Unload()
		{
			prefs = null;
		}

		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetFloat(string key, float value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => Prefs.Remove(key);

		public static void Save()
		{
			if (prefs == null)
				return;
			var tagged = prefs.ToDictionary(kv => kv.Key, kv => kv.Value switch
			{
				int i => "i:" + i.ToString(CultureInfo.InvariantCulture),
				float f => "f:" + f.ToString("R", CultureInfo.InvariantCulture),
				_ => "s:" + kv.Value
			});
			File.WriteAllText(EngineHost.PrefsPath, JsonSerializer.Serialize(tagged));
		}
	}

	public enum NetworkReachability
	{
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static string version => "1.0";
		public static string productName => "Seven and a Half";
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Saves PlayerPrefs and asks the host to end.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			EngineHost.QuitRequested = true;
		}

		/// <summary>Recorded in EngineHost.OpenedUrls.</summary>
		public static void OpenURL(string url)
		{
			EngineHost.OpenedUrls.Add(url);
		}
	}

	public enum DeviceType
	{
		Desktop
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string deviceModel => Environment.MachineName;
		public static string operatingSystem => RuntimeInformation.OSDescription;
	}

	/// <summary>Writes to stderr.</summary>
	public static class Debug
	{
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}
}
