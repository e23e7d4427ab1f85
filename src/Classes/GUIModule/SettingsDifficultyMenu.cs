/*
 * Draws the settings screen with Unity's immediate-mode GUI, reusing the base menu's volume,
 * fullscreen, OK and version sections and adding a difficulty row of two toggles that switch
 * between the casual and expert option sets.
 */
using UnityEngine;

public class SettingsDifficultyMenu : SettingsMenu
{
    [Localizable]
    public const string kDifficultyKey = "Difficulty";

    [Localizable]
    public const string kCasualKey = "Casual";

    [Localizable]
    public const string kExpertKey = "Expert";

    [SerializeField] protected OptionBool m_isExpertOption;
    [SerializeField] protected OptionSet m_casualSet;
    [SerializeField] protected OptionSet m_expertSet;

    protected void DrawDifficultyControls()
    {
        GUILayout.BeginHorizontal();
        {
            GUILayout.FlexibleSpace();
            GUILayout.Label(LocalText.Get(kDifficultyKey));
            GUILayout.FlexibleSpace();
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            GUILayout.FlexibleSpace();
            GUILayout.Label(LocalText.Get(kCasualKey));
            // Works like half of a radio pair: the toggle shows on while expert is off, and the
            // casual set is applied only when it is clicked while expert is on, so clicking the
            // selected toggle does nothing.
            if(GUILayout.Toggle(!m_isExpertOption.Value, string.Empty) && m_isExpertOption.Value)
            {
                OptionManager.Add(m_casualSet, OptionLayer.Profile, false);
            }
            GUILayout.FlexibleSpace();
            GUILayout.Label(LocalText.Get(kExpertKey));
            // Mirrors the casual check, applying the expert set only when clicked while expert is
            // off.
            if(GUILayout.Toggle(m_isExpertOption.Value, string.Empty) && !m_isExpertOption.Value)
            {
                OptionManager.Add(m_expertSet, OptionLayer.Profile, false);
            }
            GUILayout.FlexibleSpace();
        }
        GUILayout.EndHorizontal();
    }

    public override void DrawGUI()
    {
        BusinessLabelLocalized = FontManager.MakeSubstituteStyle("BusinessLabel");

        SystemGUI.StartFlexibleCenteredBox(m_width);

        GUILayout.Label(LocalText.Get(kOptionsKey));
        GUILayout.Space(35.0f);

        DrawVolumeControls();
        GUILayout.Space(20.0f);
        DrawFullscreenControls();
        DrawDifficultyControls();

        GUILayout.Space(35.0f);
        DrawOkButton();

        DrawCopyrightNotice();
        GUILayout.EndVertical();

        // Drawn after EndVertical, so the version info sits outside that vertical group but still
        // inside the area EndArea closes below.
        DrawVersionInfo();

        // Reserve some space for decorations at the bottom.
        GUILayout.FlexibleSpace();

        GUILayout.EndArea();
    }
}
