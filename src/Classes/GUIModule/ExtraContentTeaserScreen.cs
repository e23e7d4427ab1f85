/*
 * In the "ce_tease" mode, draws one of two localized teaser texts in a centered box, chosen by
 * whether the collectors option is unlocked, plus a back button. Both that button and Escape pop
 * the state.
 */
using UnityEngine;

public class ExtraContentTeaserScreen : SystemGUIModule
{
    [Localizable]
    public const string kTeaserHaveCEKey = "Complete the main game to unlock the exclusive bonus content!\n\n- Recover the stolen artifacts\n- Unlock the Museum and restore it to its former glory\n- Uncover the truth about Brina and the Werewolf in the mysterious land beyond the Museum...";

    [Localizable]
    public const string kTeaserBuyCEKey = "Upgrade to the Collector's Edition and complete the main game to unlock the exclusive bonus content!\n\n- Recover the stolen artifacts\n- Unlock the Museum and restore it to its former glory\n- Uncover the truth about Brina and the Werewolf in the mysterious land beyond the Museum...";

    [SerializeField] protected float m_drawWidth;
    [SerializeField] protected OptionBool m_collectorsUnlockedOption;
    /// <summary>
    /// The text field of this TaggedText is used as the LocalText key, so the back label is
    /// localized like the constant keys above.
    /// </summary>
    [SerializeField] protected TaggedText m_backButtonText;

    public override string[] ActiveModes
    {
        get
        {
            return new string[]{ "ce_tease" };
        }
    }

    public override void DrawGUI()
    {
        SystemGUI.StartFlexibleCenteredBox(m_drawWidth);

        // True selects the text that only asks the player to finish the main game; false selects
        // the one that also asks for an upgrade.
        if(m_collectorsUnlockedOption.Value)
        {
            GUILayout.Label(LocalText.Get(kTeaserHaveCEKey));
        }
        else
        {
            GUILayout.Label(LocalText.Get(kTeaserBuyCEKey));
        }

        if(GUILayout.Button(LocalText.Get(m_backButtonText.text)))
        {
            SystemGUI.PopState();
        }

        SystemGUI.EndFlexibleCenteredBox();
    }

    public override void HandleEscape()
    {
        SystemGUI.PopState();
    }
}
