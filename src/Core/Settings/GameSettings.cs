/*
 * Saves and restores the audio volumes and the fullscreen flag in a text file under the persistent
 * data path, with numbers in the invariant culture so a file reads back the same under any locale.
 */
using System.Globalization;
using System.IO;
using UnityEngine;

// Settings file: one "key=value" line each for the three volumes and fullscreen.
public static class GameSettings
{
	private const string kFileName = "settings.txt";

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, kFileName); }
	}

	public static void SaveSettings()
	{
		CultureInfo c = CultureInfo.InvariantCulture;
		File.WriteAllLines(FilePath, new string[] {
			"BGMVolume=" + AudioManager.BGMVolume.ToString(c),
			"SFXVolume=" + AudioManager.SFXVolume.ToString(c),
			"VoiceVolume=" + AudioManager.VoiceVolume.ToString(c),
			"Fullscreen=" + Screen.fullScreen
		});
	}

	public static void LoadSettings()
	{
		if (!File.Exists(FilePath))
		{
			return;
		}
		foreach (string line in File.ReadAllLines(FilePath))
		{
			int split = line.IndexOf('=');
			// Lines without '=' are skipped, and unknown keys match no case.
			if (split < 0)
			{
				continue;
			}
			string value = line.Substring(split + 1).Trim();
			float volume;
			// A volume that does not parse, e.g. BGMVolume=loud, keeps its current value.
			bool volumeRead = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out volume);
			switch (line.Substring(0, split).Trim())
			{
			case "BGMVolume":
				if (volumeRead) AudioManager.BGMVolume = volume;
				break;
			case "SFXVolume":
				if (volumeRead) AudioManager.SFXVolume = volume;
				break;
			case "VoiceVolume":
				if (volumeRead) AudioManager.VoiceVolume = volume;
				break;
			case "Fullscreen":
				// Only the exact text True turns fullscreen on; anything else, even lower-case
				// true, turns it off.
				Screen.fullScreen = value == bool.TrueString;
				break;
			}
		}
	}
}
