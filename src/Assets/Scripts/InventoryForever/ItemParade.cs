/*
 * Shows an end-of-scene parade: items spawn one by one in a row, are collected automatically, and
 * the scene is left once all pickups are counted. The registered instance is reached statically.
 * StartItemParade activates the children and runs Appear, each collected item calls PickedUpItem,
 * and LeaveSceneWhenReady waits for the count, a delay and any subtitle. It then sets the done
 * flags and loads m_exitNode. SkippableLockout is added at the start of Appear and subtracted just
 * before loading.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GUI/Inventory/Item Parade")]
public class ItemParade : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDisable; the latest Awake wins.
	/// </summary>
	protected static ItemParade m_instance = null;

	public const float m_initialAutoCollectDelay = 0.6f;
	public const float m_perItemAutoCollectDelay = 0.5f;

	public StateBool[] m_setToTrueWhenDone = null;
	public float m_spread = 200.0f;
	public float m_itemVerticalPosition = -40.0f;
	public Vector2 m_maxItemSpriteSize;

	public ItemParadePair[] m_items = null;
	public string m_exitNode;
	public float m_exitNodeDelay = 4.0f;
	public Sprite m_itemPrefab = null;
	public GameObject[] m_children = null;
	public SubtitledAudio m_subtitle = null;
	public AudioClip[] m_appearSFX = null;

	public static bool ItemParadeExists
	{
		get
		{
			// Uses the Unity object bool conversion, so a destroyed instance also counts as
			// absent.
			return (m_instance);
		}
	}

	public static void StartItemParade()
	{
		if( !m_instance )
		{
			Debug.LogError( "Asked for Item Parade when there is none." );
			return; // early out!
		}

		for( int i = 0; i < m_instance.m_children.Length; ++i )
		{
			m_instance.m_children[i].SetActive( true );
		}

		m_instance.StartCoroutine( m_instance.Appear() );
	}

	protected int m_currentSFX = 0;
	protected int m_itemsPickedUp = 0;
	/// <summary>
	/// Time of the last pickup; the exit delay is counted from here.
	/// </summary>
	protected float m_itemsFinishedTime = 0;

	public static void PickedUpItem()
	{
		m_instance.m_itemsPickedUp++;

		if( m_instance.m_itemsPickedUp >= m_instance.m_items.Length )
		{
			m_instance.m_itemsFinishedTime = Time.time;	
		}
	}

	protected static IEnumerator LeaveSceneWhenReady()
	{
		// Example: with m_exitNodeDelay 4 and the last pickup at t=10, the scene is left no sooner
		// than t=14, or later while a subtitle plays.
		while( m_instance.m_itemsPickedUp < m_instance.m_items.Length || Time.time < m_instance.m_itemsFinishedTime + m_instance.m_exitNodeDelay
		       || Subtitles.IsPlaying )
		{
			yield return 0;
		}

		// kick to next node.
		for( int i = 0; i < m_instance.m_setToTrueWhenDone.Length; ++i )
		{
			m_instance.m_setToTrueWhenDone[i].Value = true;
		}
		SkippableLockout.Subtract();
		SceneLoader.LoadSceneThroughBlack( m_instance.m_exitNode );
	}
	
	protected void Awake()
	{
		m_instance = this;

		for( int i = 0; i < m_children.Length; ++i )
		{
			m_children[i].SetActive( false );
		}
	}

	protected void OnDisable()
	{
		m_instance = null;
	}

	protected IEnumerator Appear()
	{
		SkippableLockout.Add();

		if( m_subtitle )
		{
			Subtitles.PlaySubtitle( m_subtitle );
		}
		float introStartTime = Time.time;

		animation.Play();
		yield return new WaitForSeconds( animation.clip.length );

		Sprite[] collectables = new Sprite[ m_items.Length ];
		for( int i = 0; i < m_items.Length; ++i )
		{
			// Centres the row on x=0: with 3 items and spread 200, x is -200, 0 and 200.
			Vector3 itemPosition = new Vector3( ( ( 1 - m_items.Length ) / 2.0f + i ) * m_spread, m_itemVerticalPosition, -2200.0f ) ;
			Sprite cloned = (Sprite)Instantiate( m_itemPrefab, itemPosition, Quaternion.identity );
			collectables[i] = cloned;
			cloned.SetSpriteUV( m_items[i].largeSprite );
			cloned.AlignToScreen();
			ItemParadeItem spec = cloned.GetComponent<ItemParadeItem>();
			spec.m_item = m_items[i].item;
			spec.m_sprite = cloned;
			spec.m_stateVariable = m_items[i].m_stateVariable;

			// Not raycastable while appearing, so it cannot be clicked before its animation ends.
			cloned.gameObject.layer = Layer.IgnoreRaycast;

			// prevent it from hopping to the top when clicked.
			BoxCollider coll = cloned.GetComponent<BoxCollider>();
			coll.size = new Vector3( cloned.m_spriteUV.size.x, cloned.m_spriteUV.size.y, 0 );

			// stretch it so it's big:
			float oversizeRatio = Mathf.Max( cloned.m_spriteUV.size.x / m_maxItemSpriteSize.x, cloned.m_spriteUV.size.y / m_maxItemSpriteSize.y );
			GameObject spriteScaler = null;
			if( oversizeRatio > 1.0f )
			{
				spriteScaler = new GameObject( cloned.name + " Holder" );
				cloned.transform.parent = spriteScaler.transform;
		
				spriteScaler.transform.localScale = new Vector3( 1.0f / oversizeRatio, 1.0f / oversizeRatio, 1.0f );
			}

			cloned.animation.Play();

			if( m_appearSFX.Length > 0 )
			{
				// Cycles through the appear sounds, wrapping with the modulo.
				AudioManager.PlaySFX( m_appearSFX[m_currentSFX++ % m_appearSFX.Length] );
			}

			while( cloned.animation.isPlaying )
			{
				yield return 0;
			}

			// remove the holder and its effects.
			if( spriteScaler )
			{
				// Unparenting drops the holder's shrink once the appear animation is done.
				cloned.transform.parent = null;
				Destroy( spriteScaler );
			}

			cloned.gameObject.layer = Layer.Default;
		}

		float introEndTime = Time.time;
		if( m_subtitle == null )
		{
			yield return new WaitForSeconds( m_initialAutoCollectDelay );
		}
		else
		{
			// Stretches the wait so the remaining delays end near the subtitle's end, never below
			// the initial delay. Example: a 20s subtitle, a 6s intro and 3 items give
			// 20-6-0.6-1.5-4 = 7.9 seconds.
			yield return new WaitForSeconds( Mathf.Max( m_initialAutoCollectDelay, m_subtitle.Duration() - (introEndTime - introStartTime) - m_initialAutoCollectDelay - m_perItemAutoCollectDelay * m_items.Length - m_exitNodeDelay ) );
		}

		for( int i = 0; i < collectables.Length; ++i )
		{
			collectables[i].GetComponent<ItemParadeItem>().Collect();
			yield return new WaitForSeconds( m_perItemAutoCollectDelay );
		}

		StartCoroutine( LeaveSceneWhenReady() );
	}
}

/// <summary>
/// One parade entry. When item is null, ItemParadeItem.Collect treats the pickup as a journal item
/// instead.
/// </summary>
[System.Serializable]
public class ItemParadePair
{
	public InventoryItem item;
	public SpriteUV largeSprite;
	public StateBool m_stateVariable;
	public bool m_takeToScroll = false;
}
