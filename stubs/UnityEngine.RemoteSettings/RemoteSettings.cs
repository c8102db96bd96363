// Stand-in for Unity Remote Settings (UnityEngine.RemoteSettings, the maker's live-ops config server): answers from
// a local settings file when one is given (a JSON object of key: value, path in the environment variable
// GAME_REMOTE_SETTINGS), else with the caller's default. ForceUpdate reads the file again and raises Updated on a
// later frame, as a fetch from the server would.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();

		public static event UpdatedEventHandler Updated;

		static JObject settings;

		static JObject Settings
		{
			get
			{
				if (settings == null)
					settings = Load();
				return settings;
			}
		}

		static JObject Load()
		{
			string path = Environment.GetEnvironmentVariable("GAME_REMOTE_SETTINGS");
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
				return new JObject();
			return JsonText.Parse(File.ReadAllText(path)) as JObject ?? new JObject();
		}

		public static void ForceUpdate()
		{
			Engine.Later(() =>
			{
				settings = Load();
				Updated?.Invoke();
			});
		}

		public static bool HasKey(string key)
		{
			return Settings[key] != null;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static bool GetBool(string key, bool defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue)
		{
			JToken token = Settings[key];
			if (token is JContainer)
				return token.ToString(Newtonsoft.Json.Formatting.None);
			return Get(key, defaultValue);
		}

		static T Get<T>(string key, T defaultValue)
		{
			JToken token = Settings[key];
			if (token == null || token.Type == JTokenType.Null)
				return defaultValue;
			try
			{
				return token.ToObject<T>();
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}
	}
}
