/*
 * A sprite that swaps between two images at jittered intervals until clicked. After a click it
 * slides down each frame, sets its found flag once it is below y -1000, and is destroyed. If the
 * flag is already true at Start, the object is removed at once.
 */
using UnityEngine;

[RequireComponent(typeof(Sprite))]
public class MorphingObject : MonoBehaviour 
{
	public SpriteUV FirstSprite;
	public SpriteUV SecondSprite;
	
	public float    AverageChangeTime;
	public float    ChangeTimeRandomness;
	public float    FadeTime;

	public string   Name;
	public float    FlyDownSpeed;

	public AudioClip ClickedSound;
	public StateBool FoundVar;
	
	private float   m_fNextChange;
	private bool    m_bFirstSprite;

	private Sprite  m_CSprite;

	private bool    m_bFound;
	
	void Start () 
	{
		if(FoundVar != null && FoundVar.Value == true)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		m_bFound = false;
		
		m_CSprite = gameObject.GetComponent<Sprite>();
		m_CSprite.SetSpriteUV(FirstSprite);
		
		// The first swap falls randomly within the first AverageChangeTime seconds, e.g. 0 to 4 s
		// for 4, so copies don't switch in step.
		m_fNextChange = Time.time + Random.Range(0.0f, AverageChangeTime);
		m_bFirstSprite = true;
	}

	void Update () 
	{
		if(m_bFound == true)
		{
			gameObject.transform.Translate(Vector3.down * FlyDownSpeed);
			
			if(gameObject.transform.position.y < -1000)
			{
				if(FoundVar != null)
				{
					FoundVar.Value = true;
				}
				DestroyImmediate(gameObject);
			}
		}
		else if(Time.time > m_fNextChange)
		{
			m_bFirstSprite = !m_bFirstSprite;
			
			SpriteUV cNextUV = m_bFirstSprite ? FirstSprite : SecondSprite;
			
			if(FadeTime > 0.0f)
			{				
				m_CSprite.FadeToSpriteUV(cNextUV, FadeTime);
			}
			else
			{
				m_CSprite.SetSpriteUV(cNextUV);
			}
			
			// Later swaps come every AverageChangeTime ± ChangeTimeRandomness, e.g. 4 ± 1 gives 3
			// to 5 seconds.
			m_fNextChange = Time.time + AverageChangeTime + Random.Range(-ChangeTimeRandomness, ChangeTimeRandomness);
		}
	}
	
	public void OnInputDown()
	{
		m_bFound = true;
		if (ClickedSound != null)
		{
			AudioManager.PlaySFX( ClickedSound );
		}
	}
}
