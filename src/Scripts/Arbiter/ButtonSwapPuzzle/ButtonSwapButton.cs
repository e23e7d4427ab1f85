using UnityEngine;

/// <summary>
/// When this button is pressed, it swaps two of the icons on the board.
/// </summary>
public class ButtonSwapButton : MonoBehaviour
{

    /// <summary>
    /// Reference to the puzzle that this button is a part of.
    /// </summary>
    public ButtonSwapPuzzle Owner
    {

        get;
        set;

    }

    /// <summary>
    /// Position on the board of one of the icons this button swaps.
    /// </summary>
    [SerializeField]
    private int m_firstPosition;

    /// <summary>
    /// Position on the board of the second icon this button swaps.
    /// </summary>
    [SerializeField]
    private int m_secondPosition;

    /// <summary>
    /// Button swap noise.
    /// </summary>
    [SerializeField]
    private AudioClip m_soundEffect;

    /// <summary>
    /// Reference to the animation to play when the icons are swapped.
    /// </summary>
    [SerializeField]
    private Animation m_animation;

    /// <summary>
    /// Transform that holds the animating icon.
    /// </summary>
    [SerializeField]
    private Transform m_firstHolder;

    /// <summary>
    /// Transform that holds the second animating icon.
    /// </summary>
    [SerializeField]
    private Transform m_secondHolder;

    /// <summary>
    /// This message is called when the button is pressed.
    /// In response, make a swap.
    /// </summary>
    private void OnInputDown()
    {
        StartCoroutine(Swap());
    }

    /// <summary>
    /// Swaps the two icons on the board.
    /// </summary>
    /// <returns>Null</returns>
    private System.Collections.IEnumerator Swap()
    {
        // The lockout taken here is released at the end of this coroutine, so it covers the whole
        // animation and the board update.
        SkippableLockout.Add();
        AudioManager.PlaySFX(m_soundEffect);
        // Parenting the icons to the animated holders lets the clip move them, and the zero local
        // position snaps each icon onto its holder.
        Owner.Icons[m_firstPosition].transform.parent = m_firstHolder;
        Owner.Icons[m_secondPosition].transform.parent = m_secondHolder;
        Owner.Icons[m_firstPosition].transform.localPosition = Vector3.zero;
        Owner.Icons[m_secondPosition].transform.localPosition = Vector3.zero;
        m_animation.Play();
        // Waits for the full clip so the icons are detached only at their end positions.
        yield return new WaitForSeconds(m_animation.clip.length);
        // Detaching first keeps the icons at their swapped world positions when the holders are
        // rewound below.
        Owner.Icons[m_firstPosition].transform.parent = null;
        Owner.Icons[m_secondPosition].transform.parent = null;
        // Detached icons keep any scale and rotation the clip left on them, so reset both.
        FixDistortion();
        // Play, rewind, sample and stop returns the holders to the first frame, so the next press
        // starts from the rest pose.
        m_animation.Play();
        m_animation.Rewind();
        m_animation.Sample();
        m_animation.Stop();
        // The array entries are exchanged only now, so the indices used above still point to the
        // icons being animated.
        ButtonSwapIcon temp = Owner.Icons[m_firstPosition];
        Owner.Icons[m_firstPosition] = Owner.Icons[m_secondPosition];
        Owner.Icons[m_secondPosition] = temp;
        Owner.CheckCompleted();
        SkippableLockout.Subtract();
    }

    /// <summary>
    /// Resets the scale and rotation of the swapped icons.
    /// </summary>
    private void FixDistortion()
    {
        Owner.Icons[m_firstPosition].transform.localScale = Vector3.one;
        Owner.Icons[m_secondPosition].transform.localScale = Vector3.one;
        Owner.Icons[m_firstPosition].transform.eulerAngles = Vector3.zero;
        Owner.Icons[m_secondPosition].transform.eulerAngles = Vector3.zero;
    }

}
