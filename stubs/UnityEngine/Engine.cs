// Stand-in for Unity's engine: Time (simulated), Debug (a release build), Screen (640x1136 portrait),
// Input (the device back key), Application (Android), PlayerPrefs (a file in GAME_DATA_DIR), the yield
// instructions and the attributes the game uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup;
		public static float timeScale = 1f;
		public static int frameCount;

		/// <summary>
		/// Returns deltaTime unsmoothed, whereas Unity averages it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = Loop.FrameTime * timeScale;
			time += deltaTime;
			// Advances by Loop.FrameTime each frame rather than by elapsed wall-clock time, which
			// is what Unity measures.
			realtimeSinceStartup += Loop.FrameTime;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		/// <summary>Where the log goes (standard output; tests may swap it).</summary>
		public static TextWriter Out = Console.Out;

		public static void Log(object message) { lock (Out) Out.WriteLine(message); }

		public static void LogError(object message) { Log("Error: " + message); }

		public static void LogException(Exception e) { Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
	}

	/// <summary>
	/// Unity's enum also has PortraitUpsideDown and AutoRotation.
	/// </summary>
	public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight, Landscape = LandscapeLeft }

	public static class Screen
	{
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;

		static bool Landscape { get { return orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight; } }

		public static int width { get { return Landscape ? 1136 : 640; } }

		public static int height { get { return Landscape ? 640 : 1136; } }
	}

	public enum KeyCode { None, Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		/// <summary>The player presses a key for the next frame's Update.</summary>
		internal static void Press(KeyCode key) { down.Add(key); }

		internal static void EndUpdate() { down.Clear(); }
	}

	public enum RuntimePlatform { Android }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string persistentDataPath { get { Directory.CreateDirectory(DataDir); return DataDir; } }

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		/// <summary>GAME_DATA_DIR, else a folder under the user's home.</summary>
		public static string DataDir
		{
			get
			{
				return Environment.GetEnvironmentVariable("GAME_DATA_DIR") ??
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3-game");
			}
		}

		/// <summary>
		/// Only logged; Unity opens the address.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		/// <summary>
		/// Only logged and returns, so the caller keeps running, whereas Unity ends the
		/// application.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }

		/// <summary>
		/// Only logged; Unity loads the named scene.
		/// </summary>
		public static void LoadLevel(string scene) { Debug.Log("LoadLevel: " + scene); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> prefs;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				}
				return prefs;
			}
		}

		/// <summary>
		/// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			lock (typeof(PlayerPrefs))
			{
				Prefs[key] = JsonSerializer.SerializeToElement(value);
				Save();
			}
		}

		static JsonElement? Get(string key)
		{
			lock (typeof(PlayerPrefs)) return Prefs.TryGetValue(key, out var v) ? v : (JsonElement?)null;
		}

		public static void SetInt(string key, int value) { Set(key, value); }

		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			var v = Get(key);
			return v?.ValueKind == JsonValueKind.Number && v.Value.TryGetInt32(out var i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			var v = Get(key);
			return v?.ValueKind == JsonValueKind.Number ? v.Value.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			var v = Get(key);
			return v?.ValueKind == JsonValueKind.String ? v.Value.GetString() : defaultValue;
		}

		public static bool HasKey(string key) { return Get(key) != null; }

		public static void DeleteKey(string key) { lock (typeof(PlayerPrefs)) { Prefs.Remove(key); Save(); } }

		public static void Save()
		{
			lock (typeof(PlayerPrefs)) File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
		}

		/// <summary>For the player's `prefs` command: every key and value.</summary>
		internal static IEnumerable<KeyValuePair<string, JsonElement>> All() { lock (typeof(PlayerPrefs)) return new SortedDictionary<string, JsonElement>(Prefs); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName, menuName;
		public int order;
	}
}
