/*
 * Draws the quit confirmation while the SystemGUI is in the "confirm_quit" mode: a localized
 * prompt in a centered box of width m_drawWidth, one button that quits the application, and one
 * that pops the state to leave the dialog.
 */
using UnityEngine;

public class ConfirmQuit : SystemGUIModule
{
    [Localizable]
    public const string kConfirmQuitPromptKey = "Are you sure you want to exit?";

    [Localizable]
    public const string kConfirmQuitAffirmativeKey = "Yes, exit";

    [Localizable]
    public const string kConfirmQuitNegativeKey = "No, don't exit";

    [SerializeField] protected float m_drawWidth;

    public override string[] ActiveModes
    {
        get
        {
            return new string[] { "confirm_quit" };
        }
    }

    public override void DrawGUI()
    {
        SystemGUI.StartFlexibleCenteredBox(m_drawWidth);

        GUILayout.Label(LocalText.Get(kConfirmQuitPromptKey));
        // Application.Quit has no effect in the Unity editor, so this log line is the only visible
        // sign there that the button was pressed.
        if(GUILayout.Button(LocalText.Get(kConfirmQuitAffirmativeKey)))
        {
            Debug.Log("Pressed quit button; quitting.");
            Application.Quit();
        }
        if(GUILayout.Button(LocalText.Get(kConfirmQuitNegativeKey)))
        {
            SystemGUI.PopState();
        }

        SystemGUI.EndFlexibleCenteredBox();
    }
}
