/*
 * Drives a forging puzzle in which four lever buttons move a staff between fire, bellows, water
 * and anvil. Each action is a coroutine that animates its lever, the arm and glow sprites, and
 * plays sounds. Progress is held in m_staffState and m_staffInFire: bellows heat a staff in the
 * fire, hammering a hot staff tempers it, and quenching a tempered staff completes it. Quenching
 * any other staff cools it. Each action runs between SkippableLockout.Add and Subtract.
 */
using System.Collections;
using UnityEngine;

public class Blacksmith : Puzzle
{
	/// <summary>
	/// Index m_levers, m_leverUpSfx and m_leverDownSfx, so the three arrays must follow this order.
	/// </summary>
	private const int kFireLeverIndex = 0;
	private const int kWaterLeverIndex = 1;
	private const int kBellowsLeverIndex = 2;
	private const int kAnvilLeverIndex = 3;
	/// <summary>
	/// Values of m_staffState; Bellows moves cold to hot, Anvil moves hot to tempered, and Water
	/// moves tempered to complete.
	/// </summary>
	private const int kStaffCold = 0;
	private const int kStaffHot = 1;
	private const int kStaffTempered = 2;
	private const int kStaffComplete = 3;
	
	[SerializeField]
	protected SpriteSequence m_intoFireSeq = null;
	[SerializeField]
	protected SpriteSequence m_intoFireGlowSeq = null;
	[SerializeField]
	protected SpriteSequence m_ontoAnvilSeq = null;
	[SerializeField]
	protected SpriteSequence m_ontoAnvilGlowSeq = null;
	[SerializeField]
	protected SpriteSequence m_intoWaterSeq = null;
	[SerializeField]
	protected SpriteSequence m_intoWaterGlowSeq = null;
	[SerializeField]
	protected SpriteSequence m_completeSeq = null;
	[SerializeField]
	protected SpriteSequence m_hammerReadySeq = null;
	[SerializeField]
	protected SpriteSequence m_hammerStrikeSeq = null;
	[SerializeField]
	protected SpriteSequence m_hammerReturnSeq = null;
	[SerializeField]
	protected SpriteAnimation m_arm = null;
	[SerializeField]
	protected SpriteAnimation m_armGlow = null;
	[SerializeField]
	protected SpriteAnimation m_hammer = null;
	[SerializeField]
	protected SpriteAnimation m_bellows = null;
	[SerializeField]
	protected SpriteAnimation[] m_levers = null;
	[SerializeField]
	protected Animation m_steam = null;
	[SerializeField]
	protected ParticleEmitter m_sparks = null;
	[SerializeField]
	protected ParticleEmitter m_flames = null;
	[SerializeField]
	protected float m_waterZ = 0;
	[SerializeField]
	protected StateBool m_staffPlaced = null;
	[SerializeField]
	protected StateBool m_staffFinished = null;
	
	[SerializeField]
	protected AudioClip[] m_leverUpSfx = null;
	[SerializeField]
	protected AudioClip[] m_leverDownSfx = null;
	[SerializeField]
	protected AudioClip m_intoFireSfx = null;
	[SerializeField]
	protected AudioClip m_fromFireSfx = null;
	[SerializeField]
	protected AudioClip m_intoWaterSfx = null;
	[SerializeField]
	protected AudioClip m_steamSfx = null;
	[SerializeField]
	protected AudioClip m_fromWaterCompleteSfx = null;
	[SerializeField]
	protected AudioClip m_fromWaterIncompleteSfx = null;
	[SerializeField]
	protected AudioClip m_toAnvilSfx = null;
	[SerializeField]
	protected AudioClip m_fromAnvilSfx = null;
	[SerializeField]
	protected AudioClip m_hammerHotStaffSfx = null;
	[SerializeField]
	protected AudioClip m_hammerColdStaffSfx = null;
	[SerializeField]
	protected AudioClip m_bellowsSfx = null;
	
	
	public override bool CanBeActive
	{
		get
		{
		// Requires a MetaState on this same object and lets the puzzle act only while zoomed in.
		return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
		}
	}

	protected override void Update()
	{
		// Active is only ever switched on here, never back off.
		if (Active == false && CanBeActive)
		{
			Active = true;
		}

		base.Update();
	}
	
	public bool StaffHot
	{
		// A tempered staff still counts as hot, so glow, steam and sparks continue until it is
		// quenched.
		get { return m_staffState == kStaffHot || m_staffState == kStaffTempered; }
	}
	
	protected int m_staffState = kStaffCold;
	
	protected bool m_staffInFire = false;
	
	public override void Skip()
	{
		m_armGlow.GetComponent<Sprite>().SetSpriteUV(null);
		base.Skip();
	}
	
	/// <summary>
	/// Each button handler starts its action only while the staff is placed and not yet finished.
	/// </summary>
	public void OnFireButton()
	{
		if( m_staffPlaced.Value && m_staffFinished.Value == false)
		{
			StartCoroutine(Fire());
		}
	}
	
	public void OnBellowsButton()
	{
		if (m_staffPlaced.Value && m_staffFinished.Value == false)
		{
			StartCoroutine(Bellows());
		}
	}
	
	public void OnWaterButton()
	{
		if (m_staffPlaced.Value && m_staffFinished.Value == false)
		{
			StartCoroutine(Water());
		}
	}
	
	public void OnAnvilButton()
	{
		if (m_staffPlaced.Value && m_staffFinished.Value == false)
		{
			StartCoroutine(Anvil());
		}
	}
	
	private IEnumerator Fire()
	{
		SkippableLockout.Add();
		
		yield return StartCoroutine(ThrowLever(kFireLeverIndex, true));
		
		// A staff already in the fire just gets the lever cycled with a one-second pause.
		if (m_staffInFire)
		{
			yield return new WaitForSeconds(1.0f);
		}
		else
		{
			m_arm.m_sequence = m_intoFireSeq;
			
			if (StaffHot)
			{
				m_armGlow.m_sequence = m_intoFireGlowSeq;
				m_armGlow.Play();
			}
			
			AudioManager.PlaySFX( m_intoFireSfx );
			
			yield return m_arm.Play();
			
			m_staffInFire = true;
		}
		
		yield return StartCoroutine(ThrowLever(kFireLeverIndex, false));
		
		SkippableLockout.Subtract();
	}
	
	private IEnumerator Bellows()
	{
		SkippableLockout.Add();
		
		yield return StartCoroutine(ThrowLever(kBellowsLeverIndex, true));

		AudioManager.PlaySFX( m_bellowsSfx );
		
		// Heating needs the staff in the fire and cold. The glow snaps to the last frame and
		// offset of the into-fire glow sequence to match the arm's resting pose.
		if (m_staffInFire && !StaffHot)
		{
			m_staffState = kStaffHot;
			
			m_armGlow.GetComponent<Sprite>().SetSpriteUV(m_intoFireGlowSeq.sprites[m_intoFireGlowSeq.sprites.Length - 1]);
			Vector3 v = (Vector3)m_intoFireGlowSeq.offsets[m_intoFireGlowSeq.offsets.Length - 1];
			v.z = m_armGlow.transform.position.z;
			m_armGlow.transform.position = v;
			
			m_armGlow.animation.Play();
		}
		
		// Four puffs: each adds 40 to the flames' upward world velocity for one Emit and then
		// restores it, so only that burst gets the boost.
		for (int i = 0; i < 4; i++)
		{
			Vector3 wv = m_flames.worldVelocity;
			wv.y += 40;
			m_flames.worldVelocity = wv;
			
			m_flames.Emit();
			
			wv.y -= 40;
			m_flames.worldVelocity = wv;
			
			yield return m_bellows.Play();
		}
		
		yield return StartCoroutine(ThrowLever(kBellowsLeverIndex, false));
		
		SkippableLockout.Subtract();
	}
	
	private IEnumerator Water()
	{
		SkippableLockout.Add();
		
		yield return StartCoroutine(ThrowLever(kWaterLeverIndex, true));

		// The into-fire sequence played backwards pulls the staff out of the fire before it is
		// dipped.
		if (m_staffInFire)
		{
			m_arm.m_sequence = m_intoFireSeq;
			
			if (StaffHot)
			{
				m_armGlow.m_sequence = m_intoFireGlowSeq;
				m_armGlow.PlayBackwards();
			}
			
			AudioManager.PlaySFX( m_fromFireSfx );
			
			yield return m_arm.PlayBackwards();
			
			m_staffInFire = false;
		}
		
		// The arm moves to m_waterZ for the dip, with the glow 2 below it, and both return to the
		// saved depth afterwards.
		float oldZ = m_arm.transform.position.z;
		
		m_arm.transform.position = new Vector3(m_arm.transform.position.x, m_arm.transform.position.y, m_waterZ);
		m_armGlow.transform.position = new Vector3(m_armGlow.transform.position.x, m_armGlow.transform.position.y, m_waterZ - 2);
		
		m_arm.m_sequence = m_intoWaterSeq;
		
		if (StaffHot)
		{
			m_armGlow.m_sequence = m_intoWaterGlowSeq;
			m_armGlow.Play();
		}

		AudioManager.PlaySFX( m_intoWaterSfx );
		
		yield return m_arm.Play();
		
		if (StaffHot)
		{
			AudioManager.PlaySFX( m_steamSfx );
			m_steam.Play();
		}
		
		yield return new WaitForSeconds(1.0f);
		
		// Example: fire, bellows, anvil, water completes the staff, but water straight after
		// bellows resets it to cold, so it must be reheated and hammered again.
		if (m_staffState == kStaffTempered)
		{
			m_staffState = kStaffComplete;
			
			m_arm.m_sequence = m_completeSeq;

			AudioManager.PlaySFX( m_fromWaterCompleteSfx );
			
			yield return m_arm.Play();
		}
		else
		{
			m_staffState = kStaffCold;

			AudioManager.PlaySFX( m_fromWaterIncompleteSfx );

			yield return m_arm.PlayBackwards();
		}
		
		m_arm.transform.position = new Vector3(m_arm.transform.position.x, m_arm.transform.position.y, oldZ);
		m_armGlow.transform.position = new Vector3(m_armGlow.transform.position.x, m_armGlow.transform.position.y, oldZ - 2);
		
		yield return StartCoroutine(ThrowLever(kWaterLeverIndex, false));
		
		SkippableLockout.Subtract();
		
		// The only point where this component completes.
		if ( m_staffState == kStaffComplete )
		{
			// OnCompleted starts only after the lever is back down and the lockout is released.
			StartCoroutine( OnCompleted() );
		}
	}
	
	private IEnumerator Anvil()
	{
		SkippableLockout.Add();
		
		yield return StartCoroutine(ThrowLever(kAnvilLeverIndex, true));
		
		// As in Water, a staff in the fire is drawn out before it moves to the anvil.
		if (m_staffInFire)
		{
			m_arm.m_sequence = m_intoFireSeq;
			
			if (StaffHot)
			{
				m_armGlow.m_sequence = m_intoFireGlowSeq;
				m_armGlow.PlayBackwards();
			}

			AudioManager.PlaySFX( m_fromFireSfx );
			
			yield return m_arm.PlayBackwards();
			
			m_staffInFire = false;
		}
		
		m_arm.m_sequence = m_ontoAnvilSeq;
		
		if (StaffHot)
		{
			m_armGlow.m_sequence = m_ontoAnvilGlowSeq;
			m_armGlow.Play();
		}
		
		AudioManager.PlaySFX( m_toAnvilSfx );
		
		yield return m_arm.Play();
		
		m_hammer.m_sequence = m_hammerReadySeq;

		if (StaffHot)
		{
			AudioManager.PlaySFX( m_hammerHotStaffSfx );
		}
		else
		{
			AudioManager.PlaySFX( m_hammerColdStaffSfx );
		}

		yield return m_hammer.Play();
		
		m_hammer.m_sequence = m_hammerStrikeSeq;
		
		// Four strikes; sparks are emitted only on a hot staff.
		for (int i = 0; i < 4; i++)
		{
			if (StaffHot)
			{
				m_sparks.Emit();
			}
			
			yield return m_hammer.Play();
		}
		
		m_hammer.m_sequence = m_hammerReturnSeq;
		
		yield return m_hammer.Play();
		
		if (StaffHot)
		{
			m_armGlow.PlayBackwards();
		}

		AudioManager.PlaySFX( m_fromAnvilSfx );
		
		yield return m_arm.PlayBackwards();
		
		// Only a hot staff becomes tempered, while hammering a cold or tempered staff changes
		// nothing.
		if (m_staffState == kStaffHot)
		{
			m_staffState = kStaffTempered;
		}
		
		yield return StartCoroutine(ThrowLever(kAnvilLeverIndex, false));
		
		SkippableLockout.Subtract();
	}
	
	/// <summary>
	/// Up plays the lever forward and down plays it backwards. Callers yield on this, so each step
	/// waits for the lever.
	/// </summary>
	private IEnumerator ThrowLever(int index, bool up)
	{
		if (up)
		{
			AudioManager.PlaySFX( m_leverUpSfx[index] );
			yield return m_levers[index].Play();
		}
		else
		{
			AudioManager.PlaySFX( m_leverDownSfx[index] );
			yield return m_levers[index].PlayBackwards();
		}
	}
}
