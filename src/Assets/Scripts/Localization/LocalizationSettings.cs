/*
 * Build settings asset whose static properties read the shared Instance for the localization mode,
 * the language-detection flag, the default language and the list of available languages.
 */
using UnityEngine;

public class LocalizationSettings : BuildSettings<LocalizationSettings>
{
	[SerializeField]
	protected LocalizationMode m_mode;

	[SerializeField]
	protected bool   m_detectLanguage;
	[SerializeField]
	protected string m_defaultLanguage       = "English";
	[SerializeField]
	protected string[] m_availableLanguages  = new string[1] { "English" };

	public static LocalizationMode Mode
	{
		get
		{
			return Instance.m_mode;
		}
	}

	public static string DefaultLanguage
	{
		get
		{
			return Instance.m_defaultLanguage;
		}
	}

	public static string[] AvailableLanguages
	{
		get
		{
			return Instance.m_availableLanguages;
		}
	}

	public static bool DetectLanguage
	{
		get
		{
			return Instance.m_detectLanguage;
		}
	}
}
