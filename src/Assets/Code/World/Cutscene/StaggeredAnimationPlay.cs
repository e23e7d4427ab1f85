using UnityEngine;
using System.Collections;

/// <summary>
/// Component that launches a set of animations with delays between them.
/// </summary>
[AddComponentMenu("Miscellaneous/Animation Utils/Staggered Animation Play")]
public class StaggeredAnimationPlay : MonoBehaviour
{
	/// <summary>
	/// Animations to run.  They all need to share a single clip (as in may have "Add" chosen in the inspector).
	/// They must all be using the standard clip name.
	/// </summary>
	public Animation[] m_animations;
	
	/// <summary>
	/// How long to wait between execution of each animation.
	/// </summary>
	public float m_interLaunchDelay;
	
	/// <summary>
	/// Command to perform staggered playing.
	/// </summary>
	public void StaggeredPlay()
    {
        StartCoroutine(StaggeredPlayCoroutine());
    }
	
	/// <summary>
	/// Actually handles staggering.
	/// </summary>
	/// <returns>Enumerator to use in coroutine.</returns>
	protected IEnumerator StaggeredPlayCoroutine()
	{
		for (int animNum = 0; animNum < m_animations.Length; animNum++)
		{
			m_animations[animNum].Play();
			yield return new WaitForSeconds(m_interLaunchDelay);
		}
	}
}
