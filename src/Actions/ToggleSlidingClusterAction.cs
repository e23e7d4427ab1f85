using System.Collections;
using UnityEngine;

/// <summary>
/// Toggles the state of the sliding cluster in the Library scene.
/// </summary>
/// <seealso cref="MenuElementManager.ToggleCluster()"/>
public class ToggleSlidingClusterAction : Action {
    public override string ActionName {
        get { return "Toggle Sliding Cluster"; }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor) {
        MenuElementManager.ToggleCluster();
        yield break;
    }

    /// <summary>
    /// Skipping performs the same immediate toggle as starting, so there is nothing left to wait
    /// for.
    /// </summary>
    public override Coroutine Skip(ActionProcessor processor) {
        MenuElementManager.ToggleCluster();

        // No more coroutines are needed to finish this, we want it to be instant
        return null;
    }
}
