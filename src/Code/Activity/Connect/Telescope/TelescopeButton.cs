/*
 * On press it plays its sound and animation, then either triggers the telescope's go action or
 * moves it by m_move; Owner must be assigned before any press.
 */
using UnityEngine;

public class TelescopeButton : MonoBehaviour
{
    [SerializeField]
    protected AudioClip m_sfx;
    [SerializeField]
    protected bool m_isGoButton;
    [SerializeField]
    protected Vector2 m_move;

    public TelescopePuzzle Owner
    {
        get;
        set;
    }

    private void OnInputDown()
    {
        AudioManager.PlaySFX(m_sfx, true);
        animation.Play();
        if (m_isGoButton)
        {
            Owner.PressGoButton();
        }
        else
        {
            Owner.Move(m_move);
        }
    }
}
