/*
 * Holds the localized string table. A keys file in the keys language and a values file in the
 * current language, both under the streaming-assets Localization folder, are paired line by line
 * into a static dictionary. The table loads lazily on the first Get and stays until LoadText runs
 * again. CurrentLanguage creates a persistent LocalText object on first use; its Awake, and every
 * later scene load, runs DetectLanguage. Get resolves each key according to
 * LocalizationSettings.Mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public partial class LocalText : MonoBehaviour
{
	protected const string kLocalizationFolder = "Localization";
	protected const string kKeysLanguage = "English";
	protected const string kBlankLanguage = "Blank";
	protected const string kValuesExtension = ".txt";

	protected const string kMissingKeyString = "<key not found>";
	protected const string kUnknownLanguage = "Unknown";

	/// <summary>
	/// Created on demand by CurrentLanguage and kept across scene loads.
	/// </summary>
	protected static LocalText    m_instance;
	protected static string m_currentLanguageCode;
	/// <summary>
	/// Stays null until first load. LoadText sets a fresh dictionary before checking any file, so a
	/// failed load leaves it empty rather than null and it is not reloaded automatically.
	/// </summary>
	protected static Dictionary<string,string> m_dictionary;

	public static string KeysPath
	{
		get
		{
			// Example: the keys file is Localization/English.txt inside the streaming assets path.
			return Path.Combine(LocalizationPath, kKeysLanguage + kValuesExtension);
		}
	}

	public static string BlankValuesPath
	{
		get
		{
			return Path.Combine(LocalizationPath, kBlankLanguage + kValuesExtension);
		}
	}

	public static string LocalizationPath
	{
		get
		{
			return Path.Combine(Paths.StreamingAssetsPath, kLocalizationFolder);
		}
	}

	public static bool UseAsiaticWordWrap
	{
		get;
		protected set;
	}

	public static string CurrentLanguage
	{
		get
		{
			if(!m_instance)
			{
				// Adding the component to a new active object runs its Awake, which calls
				// DetectLanguage, before the language code is read below.
				m_instance = new GameObject("_LocalText", typeof(LocalText)).GetComponent<LocalText>();
				DontDestroyOnLoad(m_instance.gameObject);
				
				Debug.Log(m_currentLanguageCode);
			}

			return m_currentLanguageCode;
		}
	}

	protected static Dictionary<string, string> TextDictionary
	{
		get
		{
			if(m_dictionary == null)
			{
				LoadText();
			}

			return m_dictionary;
		}
	}

	/// <summary>
	/// Line n of the keys file is the key for line n of the values file, and both pass through
	/// InterpretEscapeStrings. Reading stops when either file runs out, and a duplicate key keeps
	/// its first value. Example: keys a, b, a with values 1, 2, 3 give a→1 and b→2.
	/// </summary>
	public static void LoadText()
	{
		m_dictionary = new Dictionary<string, string>();

		// Without a keys file the dictionary stays empty, so every Get falls back according to the
		// mode.
		if(!File.Exists(KeysPath))
		{
			Debug.LogError("No keys file found; dictionary is empty.");
			return;
		}

		string valuesPath = Path.Combine(LocalText.LocalizationPath, CurrentLanguage + kValuesExtension);
		if(!File.Exists(valuesPath))
		{
			Debug.LogError("No values file found for \"" + CurrentLanguage + "\"; dictionary is empty.");
		}

		try
		{
			using StreamReader keysReader = new StreamReader(KeysPath);
			using StreamReader valuesReader = new StreamReader(valuesPath);

			while(keysReader.Peek() > -1 && valuesReader.Peek() > -1)
			{
				string key = keysReader.ReadLine().InterpretEscapeStrings(),
					   value = valuesReader.ReadLine().InterpretEscapeStrings();

				if(!m_dictionary.ContainsKey(key))
				{
					m_dictionary.Add(key, value);
				}
			}

			// After the loop at least one reader is at its end (-1); the peeks differ only when
			// the other file still has lines.
			if(keysReader.Peek() != valuesReader.Peek())
			{
				Debug.LogError("Key/value mismatch! Dictionary may be incomplete.");
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("Couldn't read localized files; dictionary empty: " + e);
		}
	}

	/// <summary>
	// This may seem useless, but it is a convenient location to externally add redundant functionality
	/// </summary>
	public static  string Get(string key)
	{
		if (LocalizationSettings.Mode == LocalizationMode.OFF)
		{
			return key;
		}

		if (TextDictionary.ContainsKey(key))
		{
			return TextDictionary[key];
		}

		if (LocalizationSettings.Mode == LocalizationMode.Development)
		{
			return key;
		}

		return kMissingKeyString;
	}

	/// <summary>
	/// Matches exactly and case-sensitively, and several codes can share one language. For example
	/// "bs", "hr" and "sr" all give SerboCroatian, while plain "pt" gives PortugueseBrazil and
	/// "pt-PT" gives PortuguesePortugal.
	/// </summary>
	protected static FullSystemLanguage FullSystemLanguageFromISO639(string code)
	{
		switch(code)
		{
		case "af": return FullSystemLanguage.Afrikaans;
		case "ar": return FullSystemLanguage.Arabic;
		case "eu": return FullSystemLanguage.Basque;
		case "be": return FullSystemLanguage.Belarusian;
		case "bg": return FullSystemLanguage.Bulgarian;
		case "ca": return FullSystemLanguage.Catalan;
		case "zh": case "zh-Hans": case "zh-Hant": return FullSystemLanguage.Chinese;
		case "cs": return FullSystemLanguage.Czech;
		case "da": return FullSystemLanguage.Danish;
		case "nl": return FullSystemLanguage.Dutch;
		case "en": return FullSystemLanguage.English;
		case "et": return FullSystemLanguage.Estonian;
		case "fo": return FullSystemLanguage.Faroese;
		case "fi": return FullSystemLanguage.Finnish;
		case "fr": return FullSystemLanguage.French;
		case "de": return FullSystemLanguage.German;
		case "el": return FullSystemLanguage.Greek;
		case "he": return FullSystemLanguage.Hebrew;
		case "hu": return FullSystemLanguage.Hungarian;
		case "is": return FullSystemLanguage.Icelandic;
		case "id": return FullSystemLanguage.Indonesian;
		case "it": return FullSystemLanguage.Italian;
		case "ja": return FullSystemLanguage.Japanese;
		case "ko": return FullSystemLanguage.Korean;
		case "lv": return FullSystemLanguage.Latvian;
		case "lt": return FullSystemLanguage.Lithuanian;
		case "no": return FullSystemLanguage.Norwegian;
		case "pl": return FullSystemLanguage.Polish;
		case "pt": return FullSystemLanguage.PortugueseBrazil;
		case "pt-PT": return FullSystemLanguage.PortuguesePortugal;
		case "ro": return FullSystemLanguage.Romanian;
		case "ru": return FullSystemLanguage.Russian;
		case "bs": case "hr": case "sr": return FullSystemLanguage.SerboCroatian;
		case "sk": return FullSystemLanguage.Slovak;
		case "sl": return FullSystemLanguage.Slovenian;
		case "es": return FullSystemLanguage.Spanish;
		case "sv": return FullSystemLanguage.Swedish;
		case "th": return FullSystemLanguage.Thai;
		case "tr": return FullSystemLanguage.Turkish;
		case "uk": return FullSystemLanguage.Ukrainian;
		case "vi": return FullSystemLanguage.Vietnamese;
		}

		Debug.Log("Language code unknown: " + code);

		return FullSystemLanguage.Unknown;
	}

	protected void Awake()
	{
		DetectLanguage();
	}

	/// <summary>
	/// The object persists across loads, so the language is detected again after each scene change.
	/// </summary>
	protected void OnLevelWasLoaded()
	{
		DetectLanguage();
	}

}
