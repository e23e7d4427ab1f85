/*
 * Adds an "Exit" button to a SystemGUI menu during Awake; pressing it does not quit but pushes
 * m_confirmQuitState onto the GUI state stack.
 */
using UnityEngine;

public class QuitWithConfirmButton : MonoBehaviour
{
    [Localizable]
    public const string kExitKey = "Exit";

    [SerializeField] protected SystemGUIMenuSignup m_menu;
    [SerializeField] protected string m_confirmQuitState;

    protected void Button()
    {
        if(GUILayout.Button(LocalText.Get(kExitKey)))
        {
            SystemGUI.PushState(m_confirmQuitState);
        }
    }

    protected void Awake()
    {
        m_menu.menu.AddButton(new SystemGUIMenu.MenuButtonDrawFunction(Button), m_menu.drawOrder);
    }
}
