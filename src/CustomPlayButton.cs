/*
 * Adds a localized Play button to a signup menu at Awake, at that menu's draw order.
 */
using UnityEngine;

public class CustomPlayButton : MonoBehaviour
{
    [Localizable]
    public const string kPlayButtonKey = "Play";

    [SerializeField]
    protected SystemGUIMenuSignup m_CMenu;

    [SerializeField]
    protected StateString ProfileLocationVar;

    protected void Button()
    {
        if (GUILayout.Button(LocalText.Get(kPlayButtonKey)))
        {
            // A corrupted current profile is only repaired here, and nothing else happens, so Play
            // must be pressed again to continue.
            if (ProfileManager.CurrentProfile.Corrupted)
            {
                ProfileManager.EnsureProfilesValid();
            }
            else
            {
                SystemGUI.SetStateStack();
                string profileLocation = ProfileLocationVar.Value;
                // An empty stored location starts the custom play actions; otherwise the saved
                // node is loaded.
                if (profileLocation == string.Empty)
                {
                    CustomPlayHandler.Play();
                }
                else
                {
                    Node.LoadNode(profileLocation);
                }
            }
        }
    }

    protected void Awake()
    {
        m_CMenu.menu.AddButton(Button, m_CMenu.drawOrder);
    }
}
