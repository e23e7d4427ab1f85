/*
 * A single badge stored statically in Awake. Show and Hide pose its animation at the end or at the
 * start without playing it, and Animate plays it. All three do nothing until an instance has
 * awoken.
 */
using UnityEngine;

[AddComponentMenu("GUI/Node Complete Badge")]
public class NodeCompleteBadge : GameGUIItem
{
	protected static NodeCompleteBadge m_instance;

	public static void Show()
	{
		if (m_instance)
		{
			m_instance.animation.Play();
			
			// Setting every state to its end and sampling jumps to the final pose. Stop then keeps
			// that pose frozen.
			foreach (AnimationState animationState in m_instance.animation)
			{
				animationState.normalizedTime = 1f;
			}
			
			m_instance.animation.Sample();
			m_instance.animation.Stop();
		}
	}
	
	public static void Animate()
	{
		if (m_instance)
		{
			m_instance.animation.Play();
		}
	}
	
	public static void Hide()
	{
		if (m_instance)
		{
			m_instance.animation.Play();
			
			foreach (AnimationState animationState in m_instance.animation)
			{
				animationState.normalizedTime = 0f;
			}
			
			m_instance.animation.Sample();
			m_instance.animation.Stop();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		m_instance = this;
	}
}
