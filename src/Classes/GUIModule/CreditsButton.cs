/*
 * Adds a localized "Credits" button to a SystemGUI menu during Awake at the menu's draw order;
 * pressing it pops the current GUI state, then loads m_creditsScene through a fade to black.
 */
using UnityEngine;

public class CreditsButton : MonoBehaviour
{
    [Localizable]
    public const string kCreditsButtonKey = "Credits";

    [SerializeField] protected SystemGUIMenuSignup m_menu;
    [SerializeField] protected string m_creditsScene;

    protected void Button()
    {
        if(GUILayout.Button(LocalText.Get(kCreditsButtonKey)))
        {
            SystemGUI.PopState();
            SceneLoader.LoadSceneThroughBlack(m_creditsScene);
        }
    }

    protected void Awake()
    {
        m_menu.menu.AddButton(new SystemGUIMenu.MenuButtonDrawFunction(Button), m_menu.drawOrder);
    }
}
