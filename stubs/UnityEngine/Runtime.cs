// Stand-in for Unity's runtime services: Time, Input, Debug, Application, PlayerPrefs, Screen, SystemInfo, yield instructions, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			timeScale = 1;
			deltaTime = time = 0;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Root;
		internal readonly string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal int YieldFrame;
		internal float WaitUntil;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Owner = owner;
			Root = routine;
			MethodName = methodName;
			Stack.Push(routine);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> Check;
		internal Action Completed;
		bool _done;

		public bool isDone
		{
			get
			{
				if (!_done && (Check == null || Check()))
				{
					_done = true;
					if (Completed != null)
						Completed();
				}
				return _done;
			}
		}

		public float progress { get { return isDone ? 1 : 0; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object _asset;

		public Object asset { get { return _asset; } }
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static bool isDebugBuild;

		internal static event Application.LogCallback Received;

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }
		public static void LogException(Exception e) { Write(e, LogType.Exception); }

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			string trace = message is Exception ? ((Exception)message).StackTrace : "";
			if (type == LogType.Error || type == LogType.Exception)
				Console.Error.WriteLine("[" + type + "] " + text);
			if (Received != null)
				Received(text, trace, type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string _persistentDataPath;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int targetFrameRate;
		public static bool isPlaying { get { return true; } }
		public static string version = "1.0";

		// What the game asked to open, in order.
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool quitRequested;

		// The src folder (Unity's Assets); Resources are read from its Resources folder.
		public static string dataPath = FindDataPath();

		public static string persistentDataPath
		{
			get
			{
				if (_persistentDataPath == null)
					_persistentDataPath = Path.Combine(Path.GetTempPath(), "MelriRia-" + Environment.ProcessId);
				Directory.CreateDirectory(_persistentDataPath);
				return _persistentDataPath;
			}
			set
			{
				_persistentDataPath = value;
				PlayerPrefs.Reload();
			}
		}

		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		public static void Quit() { quitRequested = true; }

		public static void RegisterLogCallback(LogCallback handler)
		{
			Debug.Received -= handler;
			Debug.Received += handler;
		}

		public static void LoadLevel(string name) { SceneLoader.Load(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneLoader.Load(name, true); }

		static string FindDataPath()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
					return Path.Combine(d.FullName, "src");
			return Path.Combine(Directory.GetCurrentDirectory(), "src");
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> _values;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (_values == null)
					_values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, JsonElement>();
				return _values;
			}
		}

		internal static void Reload() { _values = null; }

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { JsonElement v; return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { JsonElement v; return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { JsonElement v; return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values)); }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static readonly HashSet<int> _mouseDown = new HashSet<int>();
		public static Vector3 mousePosition;

		// The host presses a key for the next frame.
		public static void PressKey(KeyCode key) { _down.Add(key); }

		// The host taps the screen at a point (pixels) for the next frame.
		public static void Tap(Vector3 screenPoint)
		{
			mousePosition = screenPoint;
			_mouseDown.Add(0);
		}

		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return _mouseDown.Contains(button); }

		internal static void EndFrame()
		{
			_down.Clear();
			_mouseDown.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "stand-in-device";
		public static string deviceModel = "Stand-in";
		public static string operatingSystem = "Android OS 4.4 (stand-in)";
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
		public RequireComponent(Type type, Type type2) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
