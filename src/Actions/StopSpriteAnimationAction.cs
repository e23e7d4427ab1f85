using System.Collections;
using UnityEngine;

/// <summary>
/// Stops a custom sprite animation.
/// </summary>
/// <seealso cref="SpriteAnimation"/>
public class StopSpriteAnimationAction : Action{
    /// <summary>
    /// The sprite animator to stop.
    /// </summary>
    public SpriteAnimation m_target;
    
    public override string ActionName { 
        get { return "Stop Sprite Animation"; }
    }
    
    protected override IEnumerator _StartAction(ActionProcessor processor){
        m_target.Stop();
        yield break;
    }
    
    public override Coroutine Skip(ActionProcessor processor){
        m_target.Stop();

        // No more coroutines needed
        return null;
    }
}
