// Stand-in for UnityEngine's static services: Time on the simulated clock, Debug to standard error, Application,
// Screen, PlayerPrefs in a file under persistentDataPath, Resources with registered prefabs and blank placeholders, and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime = Host.FrameTime;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to standard error with a fixed prefix, and the context overloads drop their
		/// context, where Unity sends both to its console and log.
		/// </summary>
		public static void Log(object message) { Console.Error.WriteLine("Debug: " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Debug: warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Debug: error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("Debug: exception: " + e); }
	}

	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, OSXEditor, LinuxPlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		// The stand-in world has internet unless the setting INTERNET is "off".
		public static NetworkReachability internetReachability = Environment.GetEnvironmentVariable("INTERNET") == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		/// <summary>
		/// Fixed false here, unlike Unity, where this is true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>
		/// Both only print a line on standard error, while Unity's OpenURL opens the address and
		/// Quit closes the player.
		/// </summary>
		public static void OpenURL(string url) { Console.Error.WriteLine("Application: OpenURL " + url); }
		public static void Quit() { Console.Error.WriteLine("Application: Quit"); }
		public static void CaptureScreenshot(string filename)
		{
			var path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			// Writes the PNG of a new screen-sized texture at once, not the rendered frame that
			// Unity captures at the end of the frame.
			File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	public struct Resolution { public int width, height, refreshRate; }
	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
				return prefs;
			}
		}
		/// <summary>
		/// Each change writes the whole file at once, where Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, object v) { Prefs[key] = v; Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs)); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Type> placeholders = new Dictionary<string, Type>();

		// The host's part: what an untyped Load under this folder gives when no prefab is there (art the scene held).
		public static void RegisterPlaceholder(string folder, Type type) { placeholders[folder] = type; }

		// The host's part: a prefab built (inactive) by the example, kept out of the world and handed out by path.
		public static void Register(string path, GameObject prefab)
		{
			foreach (var t in prefab.transform.SelfAndDescendants()) t.gameObject.isAsset = true;
			prefab.activeSelfValue = true;
			prefabs[path] = prefab;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (prefabs.TryGetValue(path, out var go)) return type.IsAssignableFrom(typeof(GameObject)) ? go : null;
			if (type == typeof(Object)) type = placeholders.Where(p => path.StartsWith(p.Key)).Select(p => p.Value).FirstOrDefault() ?? type;
			// One asset a path, as Unity hands out the same object on each load.
			if (assets.TryGetValue((path, type), out var asset)) return asset;
			asset = Placeholder(path, type);
			if (asset != null) assets[(path, type)] = asset;
			return asset;
		}
		// The editor's load of a project asset by its path (Unity 4): here the same placeholder art as Load.
		public static Object LoadAssetAtPath(string assetPath, Type type) { return Load(assetPath, type); }
		static readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();
		/// <summary>
		/// Paths with no registered prefab still load here: sprites, audio clips and textures come
		/// back as blank objects named by the path, where Unity's Load gives null for a path with
		/// no asset.
		/// </summary>
		static Object Placeholder(string path, Type type)
		{
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(64, 64) { name = path }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 100f, path);
			if (type == typeof(AudioClip)) return new AudioClip { name = path };
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(64, 64) { name = path };
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.All)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
