using System.Collections.Generic;
using UnityEngine;

// Debug builds: keeps the most recent errors and exceptions with their stack traces.
public static class ErrorDisplay
{
	private const int kMaxErrors = 10;

	private static readonly List<string> s_errors = new List<string>();

	public static void LogHandler(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Log || type == LogType.Warning)
		{
			return;
		}
		s_errors.Add(type + ": " + condition + "\n" + stackTrace);
		if (s_errors.Count > kMaxErrors)
		{
			s_errors.RemoveAt(0);
		}
	}
}
