/*
 * A dot that passes release input to its owning ConnectDotsPuzzle, and whose On flag moves it and
 * its children between the default layer and the ignore layer.
 */
using UnityEngine;

[AddComponentMenu("Activity/Connect the Dots/Dot")]
public class ConnectDotsDot : MonoBehaviour
{
	protected bool 				m_on;
	
	public bool On
	{
		get { return m_on; }
		set 
		{ 
			m_on = value; 
			if (m_on)
			{
				Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
			}
			else
			{
				Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
			}
		}
	}
		
	public ConnectDotsPuzzle Owner {get; set; }
	
	protected void OnInputUp()
	{
		// Owner is dereferenced unchecked, so it must be set before any release.
		Owner.ConnectTo(this);
	}
}
