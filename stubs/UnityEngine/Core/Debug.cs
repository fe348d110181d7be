// Stands in for the Unity engine: Debug (the log, kept in memory) and Gizmos (draws nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		/// <summary>Every message logged so far, oldest first.</summary>
		public static readonly List<KeyValuePair<LogType, string>> Messages = new List<KeyValuePair<LogType, string>>();

		/// <summary>Whether this is a development build; true unless the host or a test says otherwise.</summary>
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
		public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			Messages.Add(new KeyValuePair<LogType, string>(type, text));
			if (type == LogType.Error || type == LogType.Exception)
			{
				Console.Error.WriteLine(type + ": " + text);
				if (type == LogType.Exception) Console.Error.WriteLine(stackTrace);
			}
			Application.RaiseLogMessage(text, stackTrace, type);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
