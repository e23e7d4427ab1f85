/*
 * On press it passes its list of indices to the puzzle's Rotate, then plays a sound and any child
 * animation, unless a MetaState component is present and in state 0, which blocks the press.
 */
using UnityEngine;

[AddComponentMenu("Activity/Three Hexes/Rotator")]
public class ThreeHexRotate : MonoBehaviour
{
    [SerializeField]
    protected ThreeHexPuzzle m_puzzle;
    [SerializeField]
    protected int[] m_rotates;
    [SerializeField]
    protected AudioClip m_sfx;

    protected void OnInputDown()
    {
        MetaState meta = GetComponent<MetaState>();
        if (meta != null && meta.State == 0)
        {
            return;
        }
        
        m_puzzle.Rotate(m_rotates);

        AudioManager.PlaySFX(m_sfx);
        Animation animation = GetComponentInChildren<Animation>();
        if (animation != null)
        {
            animation.Play();
        }
    }
}
