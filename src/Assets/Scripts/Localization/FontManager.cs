/*
 * Maps each font or sprite font to a per-language replacement loaded from a FontSubstitution asset
 * in Resources. Results are cached in static dictionaries keyed by the original asset, and a
 * missing substitute is cached as null. GetSubstituteFont and GetTopPadding share one lazy load
 * per font, so both font caches gain their entries together. MakeSubstituteStyle combines the two
 * lookups into a copied GUIStyle. OnLanguageChanged clears every cache and then notifies each
 * registered IFontUser, so the next lookups reload for the new language.
 */
using System.Collections.Generic;

using UnityEngine;

public class FontManager
{
	public const string kLanguageMappingsFolder = "Font Substitutions/";
	public const string kFontResourcesFolder = "Fonts/";

	/// <summary>
	/// A value is null when the current language has no substitution asset for that font; lookups
	/// then fall back to the key itself.
	/// </summary>
	protected static Dictionary<Font, Font> fontMappings = new Dictionary<Font, Font>();
	protected static Dictionary<Font, int> topPaddingMappings = new Dictionary<Font, int>();
	protected static Dictionary<SpriteFont, SpriteFont> spriteFontMappings = new Dictionary<SpriteFont, SpriteFont>();

	/// <summary>
	/// Users are only ever added; null entries are skipped when notifying.
	/// </summary>
	protected static List<IFontUser> fontUsers = new List<IFontUser>();

	public static void RegisterFontUser(IFontUser user)
	{
		fontUsers.Add(user);
	}

	/// <summary>
	/// Both maps are filled with Add, so callers must check that the key is absent first or a
	/// duplicate key throws. A missing asset records a null font and zero padding.
	/// </summary>
	protected static void LoadSubstituteFont(Font defaultFont)
	{
		Font newFont = null;
		int topPadding = 0;

		FontSubstitution substitution = Resources.Load(
			GetResourcePath(defaultFont),
			typeof(FontSubstitution)) as FontSubstitution;

		if(substitution)
		{
            newFont = substitution.SubstituteFont;
            topPadding = substitution.TopPadding;
			Debug.Log("Found font substitute: " + GetResourcePath(defaultFont));
		}

		fontMappings.Add(defaultFont, newFont);
		topPaddingMappings.Add(defaultFont, topPadding);
	}

	public static GUIStyle MakeSubstituteStyle(GUIStyle defaultStyle)
	{
		return MakeSubstituteStyle(defaultStyle, false);
	}

	/// <summary>
	/// Example: top padding 3 on a style with padding top 2, bottom 5 gives top 5, bottom 2, so the
	/// total vertical padding is unchanged. With weirdPadding only the bottom changes, to 5 - 6 =
	/// -1.
	/// </summary>
	public static GUIStyle MakeSubstituteStyle(GUIStyle defaultStyle, bool weirdPadding)
	{
		GUIStyle substituteStyle = new GUIStyle(defaultStyle);

		// A style without its own font uses the current skin's font, so the lookup key is the font
		// that would actually draw.
		Font defaultFont = defaultStyle.font ? defaultStyle.font : GUI.skin.font;

		substituteStyle.font = GetSubstituteFont(defaultFont);

		int topPadding = GetTopPadding(defaultFont);

		RectOffset padding = substituteStyle.padding;
		if (weirdPadding)
		{
			padding.bottom = padding.bottom - (topPadding * 2);
		}
		else
		{
			padding.top = padding.top + topPadding;
			padding.bottom = padding.bottom - topPadding;
		}
		substituteStyle.padding = padding;

		return substituteStyle;
	}

	public static Font GetSubstituteFont(Font defaultFont)
	{
		if (LocalizationSettings.Mode == LocalizationMode.OFF)
		{
			return defaultFont;
		}

		if (!defaultFont)
		{
			return null;
		}

		// A font that is already some font's substitute comes back as it is, so passing a result
		// back in does not substitute it twice.
		if (fontMappings.ContainsValue(defaultFont))
		{
			return defaultFont;
		}

		if(!fontMappings.ContainsKey(defaultFont))
		{
			LoadSubstituteFont(defaultFont);
		}


		Font substituteFont = fontMappings[defaultFont];

		// A null cached entry means there is no substitution asset for this language.
		return substituteFont ? substituteFont : defaultFont;
	}

	public static int GetTopPadding(Font defaultFont)
	{
		if (LocalizationSettings.Mode == LocalizationMode.OFF)
		{
			return 0;
		}

		if (!defaultFont)
		{
			return 0;
		}

		// Unlike GetSubstituteFont, an already-substituted font here is reported as an error and
		// gets zero padding.
		if (fontMappings.ContainsValue(defaultFont))
		{
			Debug.LogError("Attempted to re-localize font "+defaultFont+"! Always send in default references!");
			return 0;
		}

		if (!fontMappings.ContainsKey(defaultFont))
		{
			LoadSubstituteFont(defaultFont);
		}

		return topPaddingMappings[defaultFont];
	}

	public static SpriteFont GetSubstituteSpriteFont(SpriteFont defaultSpriteFont)
	{
		if (LocalizationSettings.Mode == LocalizationMode.OFF)
		{
			return defaultSpriteFont;
		}

		if (!defaultSpriteFont)
		{
			return null;
		}

		// Sprite fonts have their own cache and no padding, and are loaded inline; null is stored
		// when no asset exists.
		if (!spriteFontMappings.ContainsKey(defaultSpriteFont))
		{
			FontSubstitution substitution = Resources.Load(
			GetResourcePath(defaultSpriteFont),
			typeof(FontSubstitution)) as FontSubstitution;

			SpriteFont newFont = null;

			if(substitution)
			{
				newFont = substitution.SubstituteSpriteFont;

				Debug.Log("Found " + GetResourcePath(defaultSpriteFont));
			}

			spriteFontMappings.Add(defaultSpriteFont, newFont);
		}

		SpriteFont substituteSpriteFont = spriteFontMappings[defaultSpriteFont];

		return substituteSpriteFont ? substituteSpriteFont : defaultSpriteFont;
	}

	/// <summary>
	/// Example: with current language "Japanese" and an object named "Title", the Resources path is
	/// "Font Substitutions/Japanese Title".
	/// </summary>
	protected static string GetResourcePath(Object o)
	{
		return kLanguageMappingsFolder +
			LocalText.CurrentLanguage + " " +
			o.name;
	}

	/// <summary>
	/// Caches are cleared before users are notified, so any user that asks for fonts inside
	/// LanguageChanged loads the new language's substitutes.
	/// </summary>
	public static void OnLanguageChanged()
	{
		fontMappings.Clear();
		topPaddingMappings.Clear();
		spriteFontMappings.Clear();

		foreach (IFontUser user in fontUsers)
		{
			if (user != null)
			{
				user.LanguageChanged();
			}
		}
	}
}
