// Stand-in for the Unity engine (UnityEngine core): Time, Application, PlayerPrefs, Debug, Random, Screen, SystemInfo,
// Resources, LayerMask, AnimationCurve, GUIUtility, WWWForm, AndroidJava* and the Profiler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
	public class Time
	{
		public const float frameStep = 1f / 60f;
		static double _time, _unscaledTime;
		static float _deltaTime, _fixedDeltaTime = 0.02f, _timeScale = 1f;
		internal static double fixedTime;
		internal static bool inFixedStep;

		public static float time => (float)(inFixedStep ? fixedTime : _time);
		public static float deltaTime => inFixedStep ? _fixedDeltaTime : _deltaTime;
		public static float unscaledTime => (float)_unscaledTime;
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This is simulated frame time, not the wall clock Unity reports.
		/// </summary>
		public static float realtimeSinceStartup => (float)_unscaledTime;
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get => _fixedDeltaTime; set => _fixedDeltaTime = Math.Max(value, 0.0001f); }
		public static float timeScale
		{
			get => _timeScale;
			set { if (value < 0 || value > 100) throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100."); _timeScale = value; }
		}

		internal static bool NextFixedStep()
		{
			if (fixedTime + _fixedDeltaTime > _time + 1e-9) return false;
			fixedTime += _fixedDeltaTime;
			return true;
		}

		internal static void BeginFrame()
		{
			frameCount++;
			// Every frame advances by exactly 1/60 s here, whatever the real elapsed time; Unity
			// measures real frame time.
			unscaledDeltaTime = frameStep;
			_unscaledTime += 1.0 / 60;
			_deltaTime = frameStep * _timeScale;
			_time += _timeScale / 60.0;
		}

		internal static void Reset()
		{
			_time = _unscaledTime = fixedTime = 0;
			_deltaTime = unscaledDeltaTime = 0;
			frameCount = 0;
			_timeScale = 1;
			_fixedDeltaTime = 0.02f;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public class Application
	{
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static readonly List<string> openedURLs = new List<string>();
		public static bool hasQuit { get; private set; }
		/// <summary>
		/// Platform and reachability are fixed values here; Unity reports the real device's values.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cargame");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// The URL is only recorded in openedURLs; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => openedURLs.Add(url);

		/// <summary>
		/// Nothing exits here: the stub only sends OnApplicationQuit and saves prefs, while a Unity
		/// player closes the application.
		/// </summary>
		public static void Quit()
		{
			if (hasQuit) return;
			hasQuit = true;
			Engine.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// The device stand-in has no advertising identifier: the callback answers with none, a frame later.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			Engine.Later(() => delegateMethod("", false, "Advertising identifier not available on this device"));
			return true;
		}

		internal static void Reset() { openedURLs.Clear(); hasQuit = false; targetFrameRate = -1; }
	}

	public sealed class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, float> floats = new Dictionary<string, float>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
		static Store store;
		static string file;
		static bool dirty;

		static Store S
		{
			get
			{
				if (store != null) return store;
				file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
				store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
				return store;
			}
		}

		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); dirty = true; }
		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
		public static void Save() { dirty = true; Flush(); }

		internal static void Flush()
		{
			if (!dirty || store == null) return;
			dirty = false;
			File.WriteAllText(file, JsonConvert.SerializeObject(store, Formatting.Indented));
		}
		internal static void Reload() { Flush(); store = null; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class Debug
	{
		public static bool isDebugBuild { get; set; }
		static void Write(LogType type, object message, Object context)
		{
			string prefix = type == LogType.Log ? "" : type + ": ";
			Console.Error.WriteLine(prefix + (message ?? "Null") + (context != null ? " [" + context.name + "]" : ""));
		}
		public static void Log(object message, Object context = null) => Write(LogType.Log, message, context);
		public static void LogWarning(object message, Object context = null) => Write(LogType.Warning, message, context);
		public static void LogError(object message, Object context = null) => Write(LogType.Error, message, context);
		public static void LogException(Exception exception, Object context = null) => Write(LogType.Exception, exception, context);
	}

	public sealed class Random
	{
		/// <summary>
		/// The generator always starts from seed 0, so runs repeat; Unity seeds itself differently
		/// on each start.
		/// </summary>
		static System.Random rng = new System.Random(0);
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed size here; Unity reports the real screen or window size.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	public sealed class SystemInfo
	{
		const string Product = "/sys/class/dmi/id/product_name";
		const string MachineId = "/etc/machine-id";
		public static string deviceModel => File.Exists(Product) ? File.ReadAllText(Product).Trim() : "n/a";
		public static string deviceUniqueIdentifier => File.Exists(MachineId)
			? Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(File.ReadAllBytes(MachineId))).ToLowerInvariant() : "n/a";
	}

	public class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	public struct LayerMask
	{
		static readonly string[] layers = new string[32];
		static LayerMask()
		{
			string[] named = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Cars", "Helmets", "FloatingVehicle", "Football", "Asteroids", "Ufo", "BoosterLeft", "BoosterRight", "SpawnableObject", "platform" };
			named.CopyTo(layers, 0);
			layers[21] = "Chunk";
		}
		public int value;
		public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
	}

	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
		internal static readonly Dictionary<(string, Type), Object> blanks = new Dictionary<(string, Type), Object>();
		static readonly HashSet<string> art = new HashSet<string> { "Sprite", "Texture2D", "Texture", "AudioClip", "Material", "Font" };

		public static void Register(string path, Object asset)
		{
			if (asset is GameObject g && g._transform._parent == null) g.asset = true;
			registry[path] = asset;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registry.TryGetValue(path, out Object o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
			if (registry.TryGetValue(path, out o) && o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
			// For the art types listed, a missing path gives a new blank asset that is cached per
			// path and type; Unity returns null for a missing asset.
			if (!art.Contains(systemTypeInstance.Name) || !typeof(Object).IsAssignableFrom(systemTypeInstance)) return null;
			if (!blanks.TryGetValue((path, systemTypeInstance), out o))
				blanks[(path, systemTypeInstance)] = o = (Object)Activator.CreateInstance(systemTypeInstance, true);
			o.name = Path.GetFileName(path);
			return o;
		}
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string prefix = path.TrimEnd('/') + "/";
			return registry.Where(p => (p.Key == path || p.Key.StartsWith(prefix)) && p.Value && systemTypeInstance.IsInstanceOfType(p.Value)).Select(p => p.Value).ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		/// <summary>
		/// Finishes at once and unloads nothing here; Unity runs a real unload.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public AnimationCurve() : this(new Keyframe[0]) { }
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time, s = dt > 0 ? (time - a.time) / dt : 1, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}

	// No Java VM runs on this device: Java classes cannot be reached.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) => throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		public void CallStatic(string methodName, params object[] args) => throw new AndroidJavaException("No Java VM");
		public T CallStatic<T>(string methodName, params object[] args) => throw new AndroidJavaException("No Java VM");
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}
}

namespace UnityEngine.Profiling
{
	public sealed class Profiler
	{
		/// <summary>
		/// Samples are discarded here; Unity records them for the Profiler.
		/// </summary>
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}
}
