/*
 * Each press moves the orb's target symbol by this button's fixed column and row offsets.
 */
using UnityEngine;

public class SymbolOrbButton : MonoBehaviour
{
    [SerializeField]
    protected SymbolOrb m_orb;
    [SerializeField]
    protected int m_moveX;
    [SerializeField]
    protected int m_moveY;

    private void OnInputDown()
    {
        m_orb.Move(m_moveX, m_moveY);
    }
}
