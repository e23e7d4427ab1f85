/*
 * Picks the UI language: the default, or the system language when detection is on and that
 * language is available. On a real change after the first pick, it drops the dictionary and tells
 * FontManager.
 */
using System.Globalization;

public partial class LocalText
{
	protected void DetectLanguage()
	{
		string language = LocalizationSettings.DefaultLanguage;
		if(LocalizationSettings.DetectLanguage)
		{
			string system = FullSystemLanguageFromISO639(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).ToString();
			if(System.Array.IndexOf(LocalizationSettings.AvailableLanguages, system) >= 0)
			{
				language = system;
			}
		}

		if(language == m_currentLanguageCode)
		{
			return;
		}

		string previous = m_currentLanguageCode;
		m_currentLanguageCode = language;
		UseAsiaticWordWrap = language == FullSystemLanguage.Chinese.ToString() || language == FullSystemLanguage.Japanese.ToString();

		if(previous != null)
		{
			m_dictionary = null;
			FontManager.OnLanguageChanged();
		}
	}
}
