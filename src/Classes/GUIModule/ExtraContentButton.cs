/*
 * Adds a "Bonus Content" button to a SystemGUI menu from Start, drawn only while the
 * collectors-visible option is true. The button is active only when the content is available and
 * the collectors option is unlocked. When active, it loads either the saved profile location or
 * the bonus start scene. When inactive, it either pushes the tease state or logs purchase events
 * and opens the upsell scene.
 */
using UnityEngine;

public class ExtraContentButton : MonoBehaviour
{
    [Localizable]
    public const string kExtraContentButtonKey = "Bonus Content";

    [SerializeField] protected SystemGUIMenuSignup m_menu;
    [SerializeField] protected string m_extraContentStartScene;
    [SerializeField] protected StateBool m_extraContentAvailableVar;
    [SerializeField] protected StateBool m_extraContentStartedVar;
    [SerializeField] protected StateString m_profileLocationVar;
    [SerializeField] protected OptionBool m_collectorsVisibleOption;
    [SerializeField] protected OptionBool m_collectorsUnlockedOption;
    [SerializeField] protected string m_teaseState;
    [SerializeField] protected string m_lockedButtonStyle;
    [SerializeField] protected string m_unlockedButtonStyle;

    protected virtual void Button()
    {
        if(m_collectorsVisibleOption.Value)
        {
            // Both flags are needed. For example, unlocked true but available false gives the
            // locked style and leads to the tease state below.
            bool bActive = m_extraContentAvailableVar.Value && m_collectorsUnlockedOption.Value;

            if(GUILayout.Button(LocalText.Get(kExtraContentButtonKey), bActive ? m_unlockedButtonStyle : m_lockedButtonStyle))
            {
                if(bActive)
                {
                    // A corrupted profile is never loaded; EnsureProfilesValid is called instead
                    // and no scene change happens on this press.
                    if(ProfileManager.CurrentProfile.Corrupted)
                    {
                        // Oops. We shouldn't be here!
                        ProfileManager.EnsureProfilesValid();
                    }
                    else
                    {
                        SystemGUI.SetStateStack();
                        // Once the bonus content has been started, play resumes from the stored
                        // profile location instead of its start scene.
                        if(m_extraContentStartedVar.Value)
                        {
                            SceneLoader.LoadSceneThroughBlack(m_profileLocationVar.Value);
                        }
                        else
                        {
                            SceneLoader.LoadSceneThroughBlack(m_extraContentStartScene);
                        }
                    }
                }
                else if(m_collectorsUnlockedOption.Value)
                {
                    SystemGUI.PushState(m_teaseState);
                }
                else
                {
                    SystemGUI.SetStateStack();
                    BFGLib.LogPurchaseMainMenuShown();
                    BFGLib.LogPurchasePayWallShown("Main Menu Extra Content");
                    // The current node name fills both leading arguments, and the array holds only
                    // the collectors-unlocked option.
                    UpsellScreen.Configure(Node.CurrentNode.NodeName, Node.CurrentNode.NodeName, new OptionBool[]{ m_collectorsUnlockedOption });
                    SceneLoader.LoadSceneThroughWhite(UpsellScreen.SceneName);
                }
            }
        }
    }

    protected void Start()
    {
        m_menu.menu.AddButton(new SystemGUIMenu.MenuButtonDrawFunction(Button), m_menu.drawOrder);
    }
}
