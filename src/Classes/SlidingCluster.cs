using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A sliding cluster is a menu button which expands to show 2 inner buttons. It has up and down directions.
/// </summary>
public class SlidingCluster : SlidingButton
{
	public float BaseExpansion;				/// The amount to expand by when there are no cluster elements
	public float ExpandTime;				/// How long the expansion should take
		
	public SlidingClusterToggle UpButton;	/// Toggle button for the up direction
	public SlidingClusterToggle DownButton;	/// Toggle button for the down direction

	public float HideDepth;					/// How many units to hide the cluster button behind the main cluster

    public AudioClip ExpandSound;       /// Sound played when cluster expands
    public AudioClip RetractSound;      /// Sound played when cluster retracts

	private bool m_bExpanded;				// Is the cluster currently expanded?
	private float m_fRetractedPosition;		// The positino from when the cluster is retracted
	private float m_fExpandedPosition;		// The position from when the cluster is expanded
	private int m_nSlideId;					// The id of the latest slide; older slides stop

	// What we should do when we start
	protected override void Start()
	{	
		// Record the retracted position and start retracted
		m_fRetractedPosition = transform.position.y;
		m_bExpanded = false;
		
		// Tell the toggle buttons that this is their parent
		UpButton.Parent = this;
		DownButton.Parent = this;
		
		base.Start();
	}

	// What we should do when our active vars change
	protected override void OnActiveVarsChanged(int a_nActiveVars,int a_nOldActiveVars)
	{
		// Find the expanded location from the retracted position, the base expansion, and how many elements are in the cluster
		m_fExpandedPosition = m_fRetractedPosition + BaseExpansion +  a_nActiveVars * ButtonHeight;

		// Slide to the appropriate position
		StartCoroutine(Slide());
	}

	// Toggle which way the cluster is expanded
	public void Toggle(bool a_bOpenElement)
	{
		// Toggle the expansion
		m_bExpanded = !m_bExpanded;
	
		// Move the toggle buttons backward or forward, based on (HA) which way they expand
		UpButton.transform.position += Vector3.forward * (m_bExpanded ? HideDepth : -HideDepth);
		DownButton.transform.position += Vector3.forward * (m_bExpanded ? -HideDepth : HideDepth);

        // Play an appropriate sound
        AudioClip soundToPlay = m_bExpanded ? ExpandSound : RetractSound;
        if (soundToPlay != null)
        {
            AudioManager.PlaySFX(soundToPlay);
        }

		// If we're expanding, then open the first element
		if(m_bExpanded)
		{
			if (!MenuElementManager.IsElementOpen(null) && a_bOpenElement)
			{
				MenuElementManager.EnableFirstElement();
			}
		}
		// If we're contracting, then close up all elements
		else
		{
			MenuElementManager.DisableAllElements();
		}
			
		// Start the sliding coroutine
		StartCoroutine(Slide());
	}

	// Slide the cluster in a certain direction
	System.Collections.IEnumerator Slide()
	{
		// Don't let buttons be hovered
		AnimatedButton.SuppressHoverEffects = true;
		int l_nSlideId = ++m_nSlideId;
			
		// Store the start position
		float l_fStartPosition = transform.position.y;
		
		// Store the end position. If we're expanded, expand. If we're retracted, retract
		float l_fEndPosition = m_bExpanded ? m_fExpandedPosition : m_fRetractedPosition;

		// Increase t till we're done
		for(float t = 0; t < ExpandTime; t += Time.deltaTime)
		{
			// Apply an ease in-out to the expansion
			transform.position = new Vector3(transform.position.x,Mathf.SmoothStep(l_fStartPosition,l_fEndPosition,t / ExpandTime),transform.position.z);
			
			// Wait till next frame
			yield return 1;

			// Stop if a newer slide has taken over
			if(l_nSlideId != m_nSlideId)
			{
				yield break;
			}
		}
		
		// Set the position to the end, just in case
		transform.position = new Vector3(transform.position.x,l_fEndPosition,transform.position.z);	

		// Let buttons be hovered
		AnimatedButton.SuppressHoverEffects = false;
	}

	// Is the cluster expanded?
	public bool Expanded
	{
		get
		{
			return m_bExpanded;
		}
	}
}
