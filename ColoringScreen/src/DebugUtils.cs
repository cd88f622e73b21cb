/*
 * Writes "[className] functionName: message" to the Unity console as a log, warning or error,
 * chosen by the LogType.
 */
using UnityEngine;

public static class DebugUtils
{
	public enum LogType { Normal, Warning, Error }

	public static void PrintLog(string className, string functionName, string message, LogType logType)
	{
		switch (logType)
		{
			// A value outside the three named members lands here and logs nothing.
			default: break;
			case LogType.Normal:
				Debug.Log($"[{className}] {functionName}: {message}");
				break;
			case LogType.Warning:
				Debug.LogWarning($"[{className}] {functionName}: {message}");
				break;
			case LogType.Error:
				Debug.LogError($"[{className}] {functionName}: {message}");
				break;
		}
	}
}
