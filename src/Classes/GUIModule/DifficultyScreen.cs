/*
 * Draws the "difficulty" mode, where each of the two choices writes its OptionSet into the Profile
 * option layer, calls SetStateStack with no mode and hands off to CustomPlayHandler.Play. Escape
 * pops the state and starts the main menu. StartScene is a static that PlayDifficultyButton sets
 * before it enters this mode; nothing in this class reads it.
 */
using UnityEngine;

public class DifficultyScreen : SystemGUIModule
{
    [Localizable]
    public const string kHeaderKey = "Select a difficulty:";

    [Localizable]
    public const string kCasualKey = "Casual";

    [Localizable]
    public const string kCasualDescriptionKey = "More hints and navigational aids for a more relaxed experience.";

    [Localizable]
    public const string kExpertKey = "Expert";

    [Localizable]
    public const string kExpertDescriptionKey = "Fewer hint and navigational aids for a more challenging experience.";

    [Localizable]
    public const string kFooterKey = "You can adjust the difficulty at any time during the game in the Options screen.";

    /// <summary>
    /// m_displayWidth sizes the centered box, and m_buttonMinWidth keeps both choice buttons at
    /// least that wide, so they line up whatever the length of the translated labels.
    /// </summary>
    [SerializeField] protected float m_displayWidth;
    [SerializeField] protected float m_buttonMinWidth;
	[SerializeField] protected OptionSet m_casualDifficulty;
	[SerializeField] protected OptionSet m_expertDifficulty;

	public static string StartScene
	{
		get;
		set;
	}

    public override string[] ActiveModes
    {
        get
        {
            return new string[] { "difficulty" };
        }
    }

    public override void DrawGUI()
    {
        SystemGUI.StartFlexibleCenteredBox(m_displayWidth);

        GUILayout.Label(LocalText.Get(kHeaderKey));

        if(GUILayout.Button(LocalText.Get(kCasualKey), GUILayout.MinWidth(m_buttonMinWidth)))
        {
			// Set Casual as the difficulty setting in our option manager.
			OptionManager.Add(m_casualDifficulty, OptionLayer.Profile, false);
            // The option is added before the state stack changes and play starts, so the chosen
            // difficulty is already in place when the game begins.
            SystemGUI.SetStateStack();

            CustomPlayHandler.Play();
        }

        GUILayout.Label(LocalText.Get(kCasualDescriptionKey));

        if(GUILayout.Button(LocalText.Get(kExpertKey), GUILayout.MinWidth(m_buttonMinWidth)))
        {
			// Set Expert as the difficulty setting in our option manager.
			OptionManager.Add(m_expertDifficulty, OptionLayer.Profile, false);
            SystemGUI.SetStateStack();

            CustomPlayHandler.Play();
        }

        GUILayout.Label(LocalText.Get(kExpertDescriptionKey));

        // A fixed 25-pixel gap separates the footer note from the expert description.
        GUILayout.Space(25.0f);

        GUILayout.Label(LocalText.Get(kFooterKey));

        SystemGUI.EndFlexibleCenteredBox();
    }

    public override void HandleEscape()
    {
        SystemGUI.PopState();
        SystemGUI.StartMainMenu();
    }
}
