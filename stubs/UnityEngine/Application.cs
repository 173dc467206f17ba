// Stands in for the Unity engine: Application, Time, Screen, Input, Debug, PlayerPrefs and Random.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// The platform is fixed in this stub, and so is isEditor. Unity reports the platform it
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string absoluteURL { get { return ""; } }

		public static void LoadLevel(string name) { EngineHost.pendingLevel = name; }

		public static void Quit() { EngineHost.quit = true; }

		/// <summary>
		/// This stub only prints the link. Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }

		/// <summary>
		/// This stub returns a fixed list. Unity lists the modes the display supports.
		/// </summary>
		public static Resolution[] resolutions
		{
			get
			{
				return new[]
				{
					new Resolution { width = 800, height = 600, refreshRate = 60 },
					new Resolution { width = 1024, height = 768, refreshRate = 60 },
					new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 },
				};
			}
		}

		/// <summary>
		/// The change takes effect at once in this stub. In Unity the switch happens when the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void ResetValues() { SetResolution(1024, 768, false); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { F = 102 }

	public static class Input
	{
		static Vector2 pointer;
		static bool pointerDown, frameDown, previousDown;

		internal static void Set(Vector2 position, bool down)
		{
			pointer = position;
			pointerDown = down;
		}

		internal static void NewFrame()
		{
			previousDown = frameDown;
			frameDown = pointerDown;
		}

		public static Vector3 mousePosition { get { return new Vector3(pointer.x, pointer.y, 0f); } }
		/// <summary>
		/// Only the left button (0) is tracked in this stub.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && frameDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && frameDown && !previousDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !frameDown && previousDown; }
		/// <summary>
		/// In this stub no touches, keys or typed text ever come in, unlike in Unity.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static string inputString { get { return ""; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ConsolePlayer");
				return Path.Combine(dir, "PlayerPrefs.json");
			}
		}

		static Store Data { get { if (store == null) Load(); return store; } }

		internal static void Load()
		{
			string file = FilePath;
			store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
		}

		static void Save()
		{
			string file = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonConvert.SerializeObject(Data, Formatting.Indented));
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

		public static int GetInt(string key) { return Get(Data.ints, key, 0); }

		public static void SetInt(string key, int value) { Set(Data.ints, key, value); }

		public static float GetFloat(string key) { return Get(Data.floats, key, 0f); }

		public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }

		public static string GetString(string key) { return Get(Data.strings, key, ""); }

		public static void SetString(string key, string value) { Set(Data.strings, key, value); }

		static T Get<T>(Dictionary<string, T> table, string key, T fallback)
		{
			T value;
			return table.TryGetValue(key, out value) ? value : fallback;
		}

		static void Set<T>(Dictionary<string, T> table, string key, T value)
		{
			Remove(key);
			table[key] = value;
			// This stub writes the file on every change. Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			Save();
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

		public static float value { get { return (float)generator.NextDouble(); } }
	}
}
