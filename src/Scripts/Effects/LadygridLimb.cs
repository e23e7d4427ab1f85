/*
 * Turns the object about z so its z angle matches the argument.
 */
using UnityEngine;

public class LadygridLimb : MonoBehaviour 
{	
	public float SwingDelay;

	public void RotateTo( float a_fRotation )
	{
		transform.Rotate( new Vector3( 0.0f, 0.0f, a_fRotation - transform.eulerAngles.z  ) );
	}
}
