// Stand-in for Unity's Application, Screen, Input and PlayerPrefs: a headless Android player with nothing pressed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor = 7, IPhonePlayer, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 42, Hungarian = 18 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.Android;	// settable by the host or a test
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool isEditor = false;
		public static int targetFrameRate = -1;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		// The folder of PlayerPrefs and the game's saved files; the host or a test sets it.
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "Extraordinaries");
		// The last URL OpenURL was asked to open, and whether Quit was called (for tests).
		public static string lastOpenedURL;
		public static bool quitRequested;

		public static void LoadLevel(string name) { LoadLevel(Index(name)); }
		public static void LoadLevel(int index) { Host.RequestLoad(index, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return LoadLevelAsync(Index(name)); }
		public static AsyncOperation LoadLevelAsync(int index) { return Host.RequestLoad(index, true); }
		static int Index(string name)
		{
			int i = Host.SceneIndex(name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return i;
		}
		/// <summary>
		/// This only records and logs the URL; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// This only sets the flag and the program keeps running; Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		// As on the phone, a relative file name is written to persistentDataPath; with no renderer, the picture is blank.
		public static void CaptureScreenshot(string filename)
		{
			Debug.Log("CaptureScreenshot: " + filename);
			Directory.CreateDirectory(persistentDataPath);
			// The file is empty, not the PNG Unity writes.
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are writable fields here; in Unity, width, height and dpi are read-only
		/// properties.
		/// </summary>
		public static int width = 960, height = 640;
		public static float dpi = 160f;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		public static int sleepTimeout;
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, KeypadEnter = 271, Mouse0 = 323 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool multiTouchEnabled { get; set; }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new IndexOutOfRangeException("no touch"); }
		public static bool anyKey { get { return false; } }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetButton(string name) { return false; }
		public static bool GetButtonDown(string name) { return false; }
		public static bool GetButtonUp(string name) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static float GetAxis(string name) { return 0f; }
	}

	// Kept in a file under Application.persistentDataPath, read on first use, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					values = new Dictionary<string, string>();
					loadedFrom = FilePath;
					if (File.Exists(loadedFrom))
						foreach (string line in File.ReadAllLines(loadedFrom))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		/// <summary>
		/// Every change writes the file at once; Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s" + value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key); int r; return v != null && v[0] == 'i' && int.TryParse(v.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key); float r; return v != null && v[0] == 'f' && float.TryParse(v.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v = Get(key); return v != null && v[0] == 's' ? v.Substring(1) : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Values) lines.Add(Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value));
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
