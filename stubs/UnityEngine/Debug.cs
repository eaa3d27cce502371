// Stand-in for Unity 4's UnityEngine.Debug (Unity cannot run here): logs go to standard output, debug lines are not drawn.
using System;

namespace UnityEngine
{
	/// <summary>Logging to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }

		/// <summary>Editor-only gizmo lines: nothing to draw here.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
