// Stand-in for UnityEngine.Application, Debug and Time (Unity engine, not available here): dataPath is the
// repository's Assets/ folder (or $UNITY_DATA_PATH), persistentDataPath a folder in the user's home (or
// $UNITY_PERSISTENT_DATA_PATH), logs go to standard output, Time advances 0.02 s a frame.
using System;
using System.IO;

namespace UnityEngine {
	/// <summary>
	/// Assert (1) is absent here, unlike Unity's LogType, where it sits between Error and Warning.
	/// </summary>
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallbacks;

		public static string dataPath {
			get {
				string fromEnvironment = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (!string.IsNullOrEmpty(fromEnvironment)) return fromEnvironment;
				for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
					if (Directory.Exists(Path.Combine(dir.FullName, "Assets")) && File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
						return Path.Combine(dir.FullName, "Assets");
				return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
			}
		}
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "TheSapling");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// An unknown scene name throws ArgumentException here, from Engine.RequestScene, unlike
		/// Unity, which logs an error.
		/// </summary>
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static string loadedLevelName { get { return Engine.currentScene; } }
		public static void Quit() { Engine.quitRequested = true; }
		public static void RegisterLogCallback(LogCallback handler) { logCallbacks = handler; }
	}

	public static class Debug {
		static void Write(object message, LogType type) {
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.logCallbacks?.Invoke(text, "", type);
		}
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception exception) {
			Console.WriteLine("Exception: " + exception);
			Application.logCallbacks?.Invoke(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
		}
	}

	public static class Time {
		public static float time { get; private set; }
		/// <summary>
		/// The step is fixed at 0.02, unlike Unity, where deltaTime is the measured length of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static int frameCount { get; private set; }
		internal static void BeginFrame() {
			if (frameCount > 0) time += deltaTime;
			frameCount++;
		}
	}
}
