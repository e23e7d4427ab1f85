/*
 * Reads and writes one profile folder: profile.txt has an [Options] section of option set names
 * and a [State] section of name=value lines, and each registered IProfileData has its own file
 * beside it. Load hands these to OptionManager, StateManager and the data objects; a bad file or a
 * throw there marks the profile Corrupted, and ProfileManager.EnsureProfilesValid deletes such
 * profiles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class UserProfile
{
	private const string kProfileFile = "profile.txt";
	private const string kOptionsHeader = "[Options]";
	private const string kStateHeader = "[State]";

	private static List<IProfileData> s_data = new List<IProfileData>();

	private string m_name;

	internal UserProfile(string name)
	{
		m_name = name;
	}

	public string Name
	{
		get
		{
			return m_name;
		}
	}

	public bool Corrupted
	{
		get;
		private set;
	}

	private string Folder
	{
		get
		{
			return ProfileManager.FolderFor(m_name);
		}
	}

	public static void RegisterData(IProfileData data)
	{
		if (!s_data.Contains(data))
		{
			s_data.Add(data);
		}
	}

	public void Load()
	{
		List<string> options = new List<string>();
		List<string> state = new List<string>();
		if (!Read(options, state))
		{
			// A bad profile.txt loads as empty, so every state variable is reset rather than half
			// loaded.
			options.Clear();
			state.Clear();
		}

		try
		{
			OptionManager.LoadProfileSets(options.ToArray());
			StateManager.LoadStateArray(state.ToArray());
			foreach (IProfileData data in LiveData())
			{
				string path = Path.Combine(Folder, data.FileName);
				// Once the profile is corrupted, data files are ignored and each data object gets
				// an empty array.
				data.LoadFromStrings(!Corrupted && File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("Profile " + m_name + " is corrupted: " + e.Message);
			Corrupted = true;
		}
	}

	public void Save()
	{
		Save(null);
	}

	public void Save(ProfileLock profileLock)
	{
		// Without a lock, saving needs nobody to hold one; with a lock, it must be the current
		// holder.
		if (profileLock != null ? !profileLock.Valid : ProfileLock.Held)
		{
			Debug.LogWarning("Profile " + m_name + " not saved: another action queue holds the profile lock.");
			return;
		}

		Write(OptionManager.ProfileSetNames(), StateManager.GetStateArray());
		foreach (IProfileData data in LiveData())
		{
			File.WriteAllLines(Path.Combine(Folder, data.FileName), data.SaveToStrings());
		}
	}

	public void Delete()
	{
		if (Directory.Exists(Folder))
		{
			Directory.Delete(Folder, true);
		}
		ProfileManager.Forget(this);
	}

	internal void SaveOptions()
	{
		List<string> state = new List<string>();
		// Rewrites only the options, keeping the stored state lines; a missing or corrupted file
		// is not rewritten.
		if (Read(new List<string>(), state))
		{
			Write(OptionManager.ProfileSetNames(), state.ToArray());
		}
	}

	internal void Write(string[] options, string[] state)
	{
		List<string> lines = new List<string>();
		lines.Add(kOptionsHeader);
		lines.AddRange(options);
		lines.Add(kStateHeader);
		lines.AddRange(state);
		Directory.CreateDirectory(Folder);
		File.WriteAllLines(Path.Combine(Folder, kProfileFile), lines.ToArray());
	}

	internal bool Read(List<string> options, List<string> state)
	{
		string path = Path.Combine(Folder, kProfileFile);
		bool hasState = false;
		List<string> section = null;
		Corrupted = !File.Exists(path);
		if (!Corrupted)
		{
			foreach (string line in File.ReadAllLines(path))
			{
				if (line == kOptionsHeader)
				{
					section = options;
				}
				else if (line == kStateHeader)
				{
					section = state;
					hasState = true;
				}
				else if (section == null || (section == state && line.IndexOf('=') < 0))
				{
					// A line before any header, or a state line without '=', marks corruption, but
					// reading goes on.
					Corrupted = true;
				}
				else
				{
					section.Add(line);
				}
			}
			// Without a [State] header the file counts as corrupted, so an empty file fails.
			Corrupted |= !hasState;
		}
		return !Corrupted;
	}

	private static IProfileData[] LiveData()
	{
		s_data.RemoveAll(data => { Object obj = data as Object; return !ReferenceEquals(obj, null) && obj == null; });
		return s_data.ToArray();
	}
}
