// Stands in for the Unity engine: Application (version, data folder, URLs, the log event).
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Every message given to Debug, as Unity raises it.</summary>
		public static event LogCallback logMessageReceived;

		static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");

		/// <summary>The game's save folder; the host and the tests may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}

		/// <summary>The version of the assembly named "Game" (else the entry assembly), as "major.minor.build".</summary>
		public static string version
		{
			get
			{
				Assembly game = GameAssembly();
				Version v = game == null ? null : game.GetName().Version;
				return v == null ? "" : v.ToString(3);
			}
		}

		/// <summary>The bundle identifier, taken from the game assembly's name.</summary>
		public static string identifier
		{
			get
			{
				Assembly game = GameAssembly();
				return "com." + (game == null ? "game" : game.GetName().Name.ToLowerInvariant());
			}
		}

		public static bool isPlaying { get { return true; } }

		/// <summary>The last URL given to OpenURL (nothing is opened).</summary>
		public static string lastOpenedURL { get; private set; }

		/// <summary>Set when Quit has been called.</summary>
		public static bool quitRequested { get; private set; }

		public static void OpenURL(string url) { lastOpenedURL = url; }

		public static void Quit() { quitRequested = true; }

		internal static void Reset()
		{
			lastOpenedURL = null;
			quitRequested = false;
		}

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null) handler(condition, stackTrace, type);
		}

		static Assembly GameAssembly()
		{
			Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game");
			if (game == null)
			{
				try { game = Assembly.Load(new AssemblyName("Game")); }
				catch (Exception) { game = null; }
			}
			return game ?? Assembly.GetEntryAssembly();
		}
	}
}
