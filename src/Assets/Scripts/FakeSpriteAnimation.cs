/*
 * Plays a texture sequence on the renderer's material by crossfading: each step moves the current
 * target into _TexA, puts the next frame in _TexB and ramps _Fade from 0 to 1. Each Play call
 * takes a new ID, so an older sequence that sees a newer ID during its frame wait exits.
 */
using UnityEngine; 
using System.Collections;

[AddComponentMenu("")] 
public class FakeSpriteAnimation : MonoBehaviour
{
	protected int m_currentCoroutineID;
	public Texture2D[] m_sequence;
	public float m_secondsPerFrame = 0.5f;
	/// <summary>
	/// Share of each frame spent fading, e.g. 0.5 seconds per frame with factor 0.5 gives a
	/// 0.25-second fade.
	/// </summary>
	public float m_fadingFactor = 0.5f;
	public bool m_playOnAwake = false;
	public bool m_loop = false;
	protected bool m_playing = false;
	
	protected int GetNewCoroutineID()
	{
		return ++m_currentCoroutineID;
	}
	
	protected int CurrentCoroutineID
	{
		get
		{
			return m_currentCoroutineID;
		}
	}
	
	protected void Awake()
	{
		if( m_playOnAwake )
		{
			Play();
		}
	}
	
	public Coroutine Play()
	{
		return StartCoroutine( _Play() );
	}
	
	protected IEnumerator _Play()
	{
		int id = GetNewCoroutineID();
		
		renderer.material.SetTexture( "_TexA", m_sequence[ 0 ] );
		renderer.material.SetTexture( "_TexB", m_sequence[ 0 ] );
		
		m_playing = true;
		
		int i = 1;
		do
		{
			for( /**/; i < m_sequence.Length; ++i )
			{ 
				// Begin fading into that texture; no wait required
				StartCoroutine( FadeTo( m_sequence[ i ], m_secondsPerFrame * m_fadingFactor ) );
				
				float endTime = Time.time + m_secondsPerFrame;
				// With a zero or negative frame time this waits one frame without checking the ID.
				if( endTime <= Time.time ) yield return 1;
				else
				{
					// Wait for as much time as we've determined this frame to last
				while( ( Time.time < endTime ) && ( id == CurrentCoroutineID ) )
				{
					yield return 1;
				}
				
					// Check if we're dying so we don't screw up the remainder of this function
					if( id != CurrentCoroutineID )
					{
						yield break;
					}
				}
			}
			
			// On loop, restarting at index 0 fades back from the last frame to the first.
			i = 0;
		} while( m_loop );
		
		m_playing = false;
	}
	
	protected IEnumerator FadeTo( Texture2D texture, float time )
	{
		renderer.material.SetTexture( "_TexA", renderer.material.GetTexture( "_TexB" ) );
		renderer.material.SetTexture( "_TexB", texture );
		
		float t = 0f;
		while( t < time )
		{
			renderer.material.SetFloat( "_Fade", Mathf.InverseLerp( 0, time, t ) );
			yield return 0;
			t += Time.deltaTime;
		}
		renderer.material.SetFloat( "_Fade", 1f );
	}
}
