/*
 * Gives Unity's streaming-assets folder unchanged and its persistent-data folder always ending in
 * a directory separator.
 */
using System.IO;
using UnityEngine;

public static class Paths
{
	public static string StreamingAssetsPath
	{
		get
		{
			return Application.streamingAssetsPath;
		}
	}

	public static string GameAppDataPath
	{
		get
		{
			string path = Application.persistentDataPath;
			return Path.EndsInDirectorySeparator(path) ? path : path + Path.DirectorySeparatorChar;
		}
	}
}
