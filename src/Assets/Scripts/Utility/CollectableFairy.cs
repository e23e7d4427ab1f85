/*
 * Extends PersistentFlier with a collection sequence. Collection eases the object to
 * m_collectionTarget over m_collectionDuration seconds, then releases a SkippableLockout and
 * toggles the FairyJar menu element when m_firstOne is set, otherwise shows the fairy card popup,
 * and destroys the object. Update skips the inherited flight while m_beingCollected is set.
 */
using UnityEngine;
using System.Collections;

public class CollectableFairy : PersistentFlier
{
	[SerializeField] protected float m_collectionDuration;
	[SerializeField] protected GameObject m_collectionEffect = null;
	[SerializeField] protected AudioClip m_collectionSFX = null;
	[SerializeField] protected Vector3 m_collectionTarget;
	
	[SerializeField] protected StateBool m_firstCollectionVar;
	[SerializeField] protected StateBool m_collectionVar;
	
	protected bool m_beingCollected = false;
	protected bool m_firstOne = false;
	
	
	protected void Start()
	{
		Destroy( gameObject );
	}
	
	protected IEnumerator Collection()
	{
		// The easing below divides by the duration, so a zero duration ends the sequence before
		// any movement.
		if( m_collectionDuration == 0f )
		{
			Debug.LogError( "Collection Duration for fairy can't be zero." );
			yield break;
		}
		
		Vector3 start = transform.position;
		float s = 0f;
		while( s < m_collectionDuration )
		{
			// SmoothStep eases in and out, e.g. halfway through the time the object is halfway
			// along the path.
			transform.position = Vector3.Lerp( start, m_collectionTarget,
			                                  Mathf.SmoothStep( 0f, 1f, s / m_collectionDuration ) );

			yield return 1;
			s += Time.deltaTime;
		}
		
		if( m_firstOne )
		{
			SkippableLockout.Subtract();
			MenuElementManager.ToggleElement("FairyJar");
		}
		else
		{
			FairyJar.ShowFairyCardPopup();
		}

		Destroy( gameObject );
	}
	
	protected override void Update()
	{
		if( !m_beingCollected )
		{
			base.Update();
		}
		
	}
}
