using UnityEngine;

/// <summary>
/// A single icon on the button swap puzzle board.  These may be
/// swapped around with other icons, but any given icon can always
/// be tracked.
/// </summary>
public class ButtonSwapIcon : MonoBehaviour
{

    /// <summary>
    /// Effect of highlighting the icon.
    /// </summary>
    public ParticleEmitter m_emitter;

}
