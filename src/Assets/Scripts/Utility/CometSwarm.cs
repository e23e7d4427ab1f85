/*
 * Spawns Comets instances of CometPrefab one after another at this object's position once Target
 * is assigned, each aimed at that target, with randomized delays between them. Running stays true
 * until every comet has spawned or Cancel is called; Cancel stops further spawning and destroys
 * the comets already out.
 */
using System.Collections;
using UnityEngine;

public class CometSwarm : MonoBehaviour
{
	public int Comets;
	public float AverageDelay;
	public float DelayRandomness;
	public Comet CometPrefab;
	public AudioClip Sound;

	private Comet[] m_CSpawnedComets;
	private bool m_bCancelled;
	private bool m_bRunning;
	
	/// <summary>
	/// Assigning Target starts the spawning coroutine; the property cannot be read.
	/// </summary>
	public Vector3 Target { set { StartCoroutine( StartSwarm( value ) ); } }

	void Awake()
	{
		m_bRunning = true;
		// One slot per comet; slots not yet spawned stay null, and Cancel skips them.
		m_CSpawnedComets = new Comet[ Comets ];
		m_bCancelled = false;
	}

	void Start()
	{
		if( Sound != null )
		{
			AudioManager.PlaySFX( Sound );
		}
	}
	
	IEnumerator StartSwarm( Vector3 a_vTarget ) 
	{
		for( int i = 0; i < Comets; ++i )
		{
			if( m_bCancelled ) yield break;
		
			m_CSpawnedComets[ i ] = Instantiate( CometPrefab, transform.position, transform.rotation ) as Comet;
			m_CSpawnedComets[ i ].Target = a_vTarget;
			
			// Delay is AverageDelay ± DelayRandomness, e.g. 0.5 ± 0.2 waits 0.3 to 0.7 s; the wait
			// also follows the last comet, before Running clears.
			yield return new WaitForSeconds( AverageDelay + Random.Range( -DelayRandomness, DelayRandomness ) );
		}
		
		m_bRunning = false;
	}
	
	public void Cancel()
	{
		m_bCancelled = true;

		foreach( Comet l_CComet in m_CSpawnedComets )
		{
			// A comet may already have destroyed itself after landing; destroyed Unity objects
			// compare equal to null, so those are skipped.
			if( l_CComet != null ) DestroyImmediate( l_CComet.gameObject );
		}
		m_bRunning = false;
	}

	public bool Running { get { return m_bRunning; } }
}
