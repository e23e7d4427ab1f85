/*
 * Keeps the saved profiles, one folder each under the persistent data path, and which one is
 * current. Profiles rebuilds its cached list from disk when the list is empty or the root path has
 * changed; CreateProfile and Forget keep that cache in step with writes and deletes. Selecting a
 * profile tells each registered dependent to reset before the profile loads, so dependents must
 * register first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class ProfileManager
{
	public const string kProfilesFolder = "Profiles";
	public const string kProfileFolderPrefix = "profile_";
	public const string kLastProfileFile = "LastProfile.txt";
	public const string kTestProfileName = "Test";

	private static UserProfile s_currentProfile;
	private static List<UserProfile> s_profiles;
	private static string s_profilesRoot;
	private static List<IProfileDependent> s_dependents = new List<IProfileDependent>();

	public static UserProfile CurrentProfile
	{
		get
		{
			return s_currentProfile;
		}
		set
		{
			if (value != null)
			{
				Directory.CreateDirectory(Root);
				// Recording the name before selecting lets GetLastProfile return it on the next
				// run; a null selection keeps the old file.
				File.WriteAllText(Path.Combine(Root, kLastProfileFile), value.Name);
			}
			Select(value);
		}
	}

	public static UserProfile[] Profiles
	{
		get
		{
			if (s_profiles == null || s_profilesRoot != Root)
			{
				RefreshProfiles();
			}
			return s_profiles.ToArray();
		}
	}

	public static void RefreshProfiles()
	{
		s_profilesRoot = Root;
		s_profiles = new List<UserProfile>();
		if (Directory.Exists(Root))
		{
			foreach (string folder in Directory.GetDirectories(Root, kProfileFolderPrefix + "*"))
			{
				// Stripping the prefix and unescaping reverses FolderFor, e.g. profile_My%20Game
				// gives My Game.
				UserProfile profile = new UserProfile(System.Uri.UnescapeDataString(Path.GetFileName(folder).Substring(kProfileFolderPrefix.Length)));
				// The lists are thrown away; reading here only sets Corrupted for
				// EnsureProfilesValid.
				profile.Read(new List<string>(), new List<string>());
				s_profiles.Add(profile);
			}
		}
		SortProfiles();
	}

	public static UserProfile CreateProfile(string name)
	{
		// Names match ignoring case, so test is refused while Test exists.
		if (FindProfile(name) != null)
		{
			return null;
		}

		UserProfile profile = new UserProfile(name);
		profile.Write(new string[0], new string[0]);
		s_profiles.Add(profile);
		SortProfiles();
		return profile;
	}

	public static void EnsureProfilesValid()
	{
		List<UserProfile> corrupted = new List<UserProfile>(Profiles).FindAll(profile => profile.Corrupted);
		// The current profile may be marked corrupted by its own Load without being in the list;
		// Delete drops each one from the cache and clears the current one.
		if (s_currentProfile != null && s_currentProfile.Corrupted)
		{
			corrupted.Add(s_currentProfile);
		}

		foreach (UserProfile profile in corrupted)
		{
			profile.Delete();
		}

		if (corrupted.Count > 0)
		{
			SystemGUI.NotifyProfilesCorrupted = true;
		}
	}

	public static UserProfile GetLastProfile()
	{
		string path = Path.Combine(Root, kLastProfileFile);
		if (!File.Exists(path))
		{
			return null;
		}

		string name = File.ReadAllText(path);
		return System.Array.Find(Profiles, profile => profile.Name == name);
	}

	public static void RegisterDependent(IProfileDependent dependent)
	{
		if (!s_dependents.Contains(dependent))
		{
			s_dependents.Add(dependent);
		}
	}

	public static void UseTestProfile()
	{
		Select(FindProfile(kTestProfileName) ?? CreateProfile(kTestProfileName));
	}

	internal static string FolderFor(string name)
	{
		return Path.Combine(Root, kProfileFolderPrefix + System.Uri.EscapeDataString(name));
	}

	internal static void Forget(UserProfile profile)
	{
		if (s_profiles != null)
		{
			s_profiles.RemoveAll(p => p.Name == profile.Name);
		}
		if (s_currentProfile != null && s_currentProfile.Name == profile.Name)
		{
			s_currentProfile = null;
		}
	}

	private static string Root
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, kProfilesFolder);
		}
	}

	private static UserProfile FindProfile(string name)
	{
		return System.Array.Find(Profiles, profile => string.Equals(profile.Name, name, System.StringComparison.OrdinalIgnoreCase));
	}

	private static void SortProfiles()
	{
		s_profiles.Sort((a, b) => string.Compare(a.Name, b.Name, System.StringComparison.OrdinalIgnoreCase));
	}

	private static void Select(UserProfile profile)
	{
		s_currentProfile = profile;

		// A destroyed Unity object compares equal to null though the reference is not; such
		// dependents are dropped, and iterating a copy lets ProfileReset register new ones.
		s_dependents.RemoveAll(dependent => { Object obj = dependent as Object; return !ReferenceEquals(obj, null) && obj == null; });
		foreach (IProfileDependent dependent in s_dependents.ToArray())
		{
			dependent.ProfileReset();
		}

		if (profile != null)
		{
			profile.Load();
		}
	}
}
