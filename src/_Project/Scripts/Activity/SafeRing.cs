using UnityEngine;
using System.Collections;

/// <summary>
/// A single dial component of the safe puzzle that rotates when clicked, showing light from different pieces of glass.
/// </summary>
[AddComponentMenu("Activity/Safe Rings/Ring")]
public class SafeRing : MonoBehaviour, IStateListener
{
	public AudioClip				MoveRingSound;
	
	public float					RingMoveTime;
	
	public bool[]					Lenses;				// The arrangement of the lenses on the ring
	public Sprite[]					LightOn;			// The light sprites to illuminate when in the right place
	public StateInt					PositionVar;
	public StateBool				ActiveVar;

	public int						StartPosition;
	
	int								m_nPosition;		// The current rotation of the ring
	SpriteUV[]						LightOnUVs;
	bool							m_bMoving;			// For animating the movement

	public int Index { get; set; }
	
	public SafeRingPuzzle ParentPuzzle { get; set; }		// The puzzle script that this ring belongs to

	public void InitializePosition(bool firstTime)
	{
		if (firstTime && PositionVar != null)
			PositionVar.Value = StartPosition;

		LightOnUVs = new SpriteUV[LightOn.Length];
		for (int i = 0; i < LightOn.Length; ++i)
			LightOnUVs[i] = LightOn[i].m_spriteUV;

		m_nPosition = (PositionVar == null) ? Random.Range(0, Lenses.Length) : PositionVar.Value;
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, CurrentRotation());
		m_bMoving = false;
		
	}
	
	void Start()
	{
		StateManager.Subscribe(ActiveVar, this);
	}
	
	void OnDestroy()
	{
		StateManager.Unsubscribe(ActiveVar, this);
	}
	
	public void OnStateChange()
	{
		ParentPuzzle.Active = ParentPuzzle.CanBeActive;
		ParentPuzzle.CheckComplete();
	}
	
	/// <summary>
	/// When clicked, rotates the ring by one position
	/// </summary>
	public void OnInputDown()
	{
		if (IsActive && !m_bMoving)
		{
			m_nPosition = (m_nPosition + 1) % Lenses.Length;
			if (PositionVar != null)
				PositionVar.Value = m_nPosition;
			StartCoroutine(Move());
		}
	}
	
	/// <summary>
	/// Calculates the rotation for the ring based on its current position.
	/// </summary>
	/// <returns>The rotation, in degrees.</returns>
	float CurrentRotation()
	{
		return (360f / Lenses.Length) * m_nPosition;
	}
	
	/// <summary>
	/// Angularly interpolates the ring from its current rotation to its goal. When the movement is over, calls
	/// CheckComplete in its parent puzzle.
	/// </summary>
	/// <returns>Coroutine implementation.</returns>
	public IEnumerator Move()
	{
		m_bMoving = true;
		if (MoveRingSound != null)
		{
			AudioManager.PlaySFX(MoveRingSound);
		}
		ParentPuzzle.ShutOffRing(Index);
		Vector3 l_vRotation = transform.eulerAngles;
		float l_fStartRotation = l_vRotation.z;
		float l_fGoalRotation = CurrentRotation();
		for (float t = 0; t < RingMoveTime; t += Time.deltaTime)
		{
			l_vRotation.z = Mathf.LerpAngle(l_fStartRotation, l_fGoalRotation, t / RingMoveTime);
			transform.eulerAngles = l_vRotation;
			yield return 1;
		}
		l_vRotation.z = l_fGoalRotation;
		transform.eulerAngles = l_vRotation;
		
		ParentPuzzle.CheckComplete();
		
		m_bMoving = false;
	}

	public void ShutOff()
	{
		foreach (Sprite light in LightOn)
			light.SetSpriteUV(null);
	}

	bool IsActive { get { return ActiveVar == null || ActiveVar.Value; } }
	
	/// <summary>
	/// Determines whether or not the component lens of the ring is in the right place, and thus whether or not
	/// to light the light indicator.
	/// </summary>
	/// <returns>Whether or not ring was successfully lit.</returns>
	/// <param name="a_nIndex">The index of the light to illuminate.</param>
	/// <param name="a_nLightPosition">The goal position of the lens for lighting.</param>
	public bool TryLight(int a_nIndex, int a_nLightPosition)
	{
		if (IsActive && Lenses[(a_nLightPosition + m_nPosition) % Lenses.Length])
		{
			LightOn[a_nIndex].SetSpriteUV(LightOnUVs[a_nIndex]);
			return true;
		}
		
		return false;
	}
}
