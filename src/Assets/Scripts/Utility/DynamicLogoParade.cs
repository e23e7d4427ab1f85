/*
 * Loads numbered logo images from streaming assets until the first missing index, then shows each
 * one on the renderer for one play of the animation clip, and finally loads the next scene. Input
 * can skip ahead at any point; the m_leaving flag makes the scene change run once, rewinding the
 * animation, hiding the renderer and destroying the loaded textures before loading the level.
 */
using UnityEngine;
using System.Collections; 
using System.Collections.Generic; 
using System.IO; 

[AddComponentMenu("Utilities/Logo Parade")]
public class DynamicLogoParade : MonoBehaviour
{
	protected const string kLogoPrefix = "Logos/Logo";
	protected const string kLogoExtension = ".png";
	
	[SerializeField] protected Animation m_animation = null;
	[SerializeField] protected Renderer m_renderer = null;
	[SerializeField] protected string m_nextScene;

	protected List<Texture2D> m_logos;
	protected bool m_leaving;

	protected string GetLogoPath( int index )
	{
		return Path.Combine( Paths.StreamingAssetsPath, kLogoPrefix + index + kLogoExtension );
	}
	
	protected IEnumerator Start()
	{
		m_logos = new List<Texture2D>();
		int index = 0;
		while( true )
		{
			string logoPath = GetLogoPath( index );
			// Numbering must be contiguous: if Logo2 is missing, Logo3 and later are never loaded.
			if (!File.Exists( logoPath )) break;
			
			Debug.Log( "Loading logo: " + logoPath );
			
			try
			{
				// The 2x2 size is replaced by the image's own size when LoadImage reads the file.
				Texture2D texture = new Texture2D( 2, 2, TextureFormat.ARGB32, false );
				texture.LoadImage( File.ReadAllBytes( logoPath ) );
				texture.Apply( false, true );
				m_logos.Add( texture );
			}
			catch( System.Exception e )
			{
				// A file that fails to load is skipped, and the index still advances.
				Debug.LogError( e.ToString() );
			}
			
			index++;
		}
		
		Debug.Log( "Found " + m_logos.Count + " logos to display." );
		
		for( int i = 0; i < m_logos.Count; ++i )
		{
			m_renderer.material.mainTexture = m_logos[ i ];
			Debug.Log( "Playing animation for logo " + i);
			m_animation.Play();
			
			yield return new WaitForSeconds( m_animation.clip.length );	
			m_animation.Rewind();
		}

		Debug.Log( "Going to next scene." );
		
		GoToNextScene();
	}
	
	protected void OnInputDown()
	{
		GoToNextScene();
	}
	
	protected void GoToNextScene()
	{
		if( m_leaving ) return;
		m_leaving = true;
		StartCoroutine( _GoToNextScene() );
	}
	
	protected IEnumerator _GoToNextScene()
	{
		m_animation.Rewind();
		m_renderer.enabled = false;
		for( int i = 0; i < m_logos.Count; ++i )
		{
			Destroy( m_logos[ i ] );
		}
		
		yield return 1;
		
		Application.LoadLevel( m_nextScene );
	}
}
