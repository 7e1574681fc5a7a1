// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to standard error (standard output is the host's screen).
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			EngineHost.ReportException(exception);
		}
	}
}
