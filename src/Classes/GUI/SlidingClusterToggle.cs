using UnityEngine;

/// <summary>
/// Toggle button for an up/down slide cluster. Should be a child of a sliding cluster
/// </summary>
public class SlidingClusterToggle : AnimatedButton
{
	// The cluster's parent. Should be assigned by the parent in Start
	public SlidingCluster Parent
	{
		get;
		set;
	}

	// What we should do when the button is pressed
	override protected void OnPressed()
	{
        // If we have a valid parent, then make sure the cluster expands
        if (Parent != null)
        {
            Parent.Toggle(true);
        }
	}
}
