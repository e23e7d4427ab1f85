using System.Collections;
using UnityEngine;

/// <summary>
/// Stops an animation.
/// </summary>
[AddComponentMenu("")]
public class StopAnimationAction : Action {
    /// <summary>
    /// The animation to stop.
    /// </summary>
    public Animation m_animation;

    /// <summary>
    /// If true, the animation is set to its first frame after being stopped.
    /// </summary>
    public bool m_resetToStart = false;

    public override string ActionName {
        get { return "Stop Animation"; }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor) {
        if (m_resetToStart) {
            m_animation.Rewind();
            m_animation.Sample();
        }
            
        m_animation.Stop();

        yield break;
    }
}
