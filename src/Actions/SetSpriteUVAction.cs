using System.Collections;
using UnityEngine;

/// <summary>
/// Modifies which part of the shown texture is actually shown for a particular mesh renderer
/// </summary>
[AddComponentMenu("")]
public class SetSpriteUVAction : Action {
    /// <summary>
    /// The Mesh Renderer whose uv should be modified
    /// </summary>
    public Sprite m_target;

    /// <summary>
    /// The new UV settings for the target mesh renderer
    /// </summary>
    public SpriteUV m_uv;

    /// <summary>
    /// The time, in seconds, to make the change
    /// </summary>
    /// <remarks>
    /// If zero, the mesh UV is immediately set. If nonzero, the mesh uvs are linearly interpolated
    /// over time. The action waits for the interpolation to finish.
    /// </remarks>
    public float m_time;

    public override string ActionName {
        get { return "Set Sprite UV"; }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor) {
        if (m_time > 0)
            if (Waits)
                yield return m_target.FadeToSpriteUV(m_uv, m_time);
            else
                m_target.FadeToSpriteUV(m_uv, m_time);
        else
            m_target.SetSpriteUV(m_uv);
    }

    public override void SkipWhilePlaying(ActionProcessor processor) {
        m_target.SetSpriteUV(m_uv);
    }

    public override Coroutine Skip(ActionProcessor processor) {
        m_target.SetSpriteUV(m_uv);
        return null;
    }
}
