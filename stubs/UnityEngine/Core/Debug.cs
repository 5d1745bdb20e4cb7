// Stand-in for UnityEngine.Debug and LogType: every message goes to the console, Application.logMessageReceived and
// StandIn.Engine.Log.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static bool isDebugBuild => true;

		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// The context object is ignored; Unity uses it to link the message to that object.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);

		static void Write(LogType type, object message, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			StandIn.Engine.Log.Add(text);
			Application.StandInRaiseLog(text, stackTrace ?? "", type);
		}
	}
}
