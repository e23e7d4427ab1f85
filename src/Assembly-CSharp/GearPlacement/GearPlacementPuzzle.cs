/*
 * Runs the gear placement puzzle through a single instance whose static TryPlaceGear and
 * TryPullGear move gears into and out of slots. A tap clears every slot's direction and asks
 * StartSlot which way the train can turn. A free turn rotates the train and the wrench; otherwise
 * the wrench rattles. Required items caught by Catcher start matching action queues. CheckComplete
 * starts completion once GoalSlot holds a gear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Activity/Gear Placement/Puzzle")]
public class GearPlacementPuzzle : Puzzle, ICaughtItemUser
{
	public float MoveAmount;
	public float MoveTime;
	public float ClampTime;
	public int Rattles;
	public float RattleAmount;
	public float RattleTime;
	public float PlacementDistance;
	public GearPlacementSlot StartSlot;
	public GearPlacementSlot GoalSlot;
	public GearPlacementSlot[] OpenSlots;
	public GearPlacementSlot[] FixedSlots;
	public AudioClip[] TurnSounds;
	public AudioClip[] RattleSounds;
	public AudioClip[] PullSounds;
	public AudioClip[] PlacementSounds;
	public StateBool PlacedVar;
	public Sprite NutSprite;
	public InventoryItem[] RequiredItems;
	public ActionQueue[] PlacedActionQueues;
	public ItemCatcher Catcher;
	public Animation PullWrenchAnim;
	public Sprite LeftArrow;
	public Sprite RightArrow;
	public GearPlacementGoalGear GoalGear;
	private List<InventoryItem> m_CItemList;
	private float m_fLastMove;
	private SpriteUV m_CLeftArrow;
	private SpriteUV m_CRightArrow;
	private static GearPlacementPuzzle m_sInstance;
	
	public bool ItemUsed(InventoryItem a_CItem)
	{
		// RequiredItems[i] pairs with PlacedActionQueues[i], so both arrays share one order and
		// the queue array must be at least as long.
		for(int i = 0; i < RequiredItems.Length; i++)
		{
			if(RequiredItems[i] == a_CItem)
			{
				PlacedActionQueues[i].StartActionQueue();
				return true;
			}
		}
		
		return false;
	}
	
	public List<InventoryItem> DesiredItems()
	{
		return m_CItemList;
	}
	
	void Awake()
	{
		if(m_sInstance)
		{
			Debug.LogError("More than one instance of GearPlacementPuzzle");
		}
		else
		{
			m_sInstance = this;
		}
		
		m_fLastMove = 0;
		
		m_CItemList = new List<InventoryItem>(RequiredItems.Length);
		
		foreach(InventoryItem l_CItem in RequiredItems)
		{
			m_CItemList.Add(l_CItem);
		}
		
		Catcher.User = this;
		
		// Arrow UVs are stored and then cleared, so the arrows start hidden; MoveWrench fades them
		// back in for a turn.
		m_CLeftArrow =  LeftArrow.m_spriteUV;
		m_CRightArrow = RightArrow.m_spriteUV;
		
		LeftArrow.SetSpriteUV(null);
		RightArrow.SetSpriteUV(null);
	}

	public static void CheckComplete()
	{
		if (m_sInstance.GoalSlot.Gear != null)
		{
			m_sInstance.StartCoroutine(m_sInstance.OnCompleted());
		}
	}

	public void OnInputDown(Vector2 position)
	{
		if(PlacedVar == null || PlacedVar.Value)
		{
			// A turn runs MoveTime out, ClampTime, MoveTime back and ClampTime again, so taps wait
			// twice MoveTime plus ClampTime; e.g. 0.5 and 0.25 block taps for 1.5 seconds.
			if(m_fLastMove + (MoveTime + ClampTime) * 2 < Time.time)
			{
				// ClearDirection always returns true and only resets every slot before
				// CheckDirection runs; clockwise is tested first, and counterclockwise after a
				// second reset.
				if(ClearDirection() && StartSlot.CheckDirection(GearPlacementGear.Direction.Clockwise))
				{
					AudioManager.PlaySFX(TurnSounds);
			
					// Clockwise turns use a negative amount.
					StartCoroutine(StartSlot.Move(-MoveAmount, MoveTime));
					StartCoroutine(MoveWrench(-MoveAmount));
				}
				else if(ClearDirection() && StartSlot.CheckDirection(GearPlacementGear.Direction.Counterclockwise))
				{
					AudioManager.PlaySFX(TurnSounds);
			
					StartCoroutine(StartSlot.Move(MoveAmount, MoveTime));
					StartCoroutine(MoveWrench(MoveAmount));
				}
				else
				{
					AudioManager.PlaySFX(RattleSounds);
			
					StartCoroutine(Rattle());
				}
				
				m_fLastMove = Time.time;
			}
		}
	}
	
	private bool ClearDirection()
	{
		foreach(GearPlacementSlot l_CSlot in OpenSlots)
		{
			l_CSlot.ClearDirection();
		}
		foreach(GearPlacementSlot l_CSlot in FixedSlots)
		{
			l_CSlot.ClearDirection();
		}
		
		return true;
	}
	
	private IEnumerator Rattle()
	{
		for (int i = 0; i < Rattles; ++i)
		{
			// Flipping the field each step swings the wrench and train back and forth; the sign
			// persists, so with an odd Rattles count the next rattle starts the other way.
			RattleAmount *= -1;
			StartCoroutine(MoveWrench(RattleAmount, RattleTime));
			yield return StartCoroutine(StartSlot.Move(RattleAmount, RattleTime));
		}
	}
	
	private IEnumerator MoveWrench(float a_fAmount)
	{
		if(a_fAmount < 0)
		{
			LeftArrow.FadeToSpriteUV(m_CLeftArrow, 0.2f);
		}
		else
		{
			RightArrow.FadeToSpriteUV(m_CRightArrow, 0.2f);
		}
		
		yield return StartCoroutine(MoveWrench(a_fAmount, MoveTime));
		
		LeftArrow.FadeToSpriteUV(null, 0.2f);
		RightArrow.FadeToSpriteUV(null, 0.2f);
		
		// The nut's UV is kept so it can fade back in after the wrench returns.
		SpriteUV l_CNutSpriteUV = NutSprite.m_spriteUV;
		
		NutSprite.FadeToSpriteUV(null, ClampTime);
		
		PullWrenchAnim.Play();
		
		yield return new WaitForSeconds(ClampTime);

		yield return StartCoroutine(MoveWrench(-a_fAmount, MoveTime));
		
		NutSprite.FadeToSpriteUV(l_CNutSpriteUV, ClampTime);
		yield return new WaitForSeconds(ClampTime);
	}
	
	private IEnumerator MoveWrench(float a_fAmount, float a_fTime)
	{
		float l_fEndTime = Time.time + a_fTime;
		while (Time.time < l_fEndTime)
		{
			yield return 1;
			// Uses the same arc-to-degrees conversion as GearPlacementGear.Move with the start
			// gear's radius, so StartSlot must hold a gear.
			transform.localEulerAngles += Vector3.forward * ((a_fAmount / (Mathf.PI * StartSlot.Gear.Radius)) * Time.deltaTime / a_fTime) * (180 / Mathf.PI);
		}
	}
	
	public static void TryPullGear(GearPlacementGear a_CGear)
	{
		AudioManager.PlaySFX(m_sInstance.PullSounds);
	
		a_CGear.Slot.Gear = null;
		a_CGear.Slot = null;
		// Shifts the gear 100 units along z, off the slot plane, once it leaves its slot.
		a_CGear.transform.position -= Vector3.forward * 100;
	}
	
	public static void TryPlaceGear(GearPlacementGear a_CGear)
	{
		GearPlacementSlot l_CSlot = m_sInstance.GetSlot(a_CGear);
		
		if(l_CSlot != null)
		{
			AudioManager.PlaySFX(m_sInstance.PlacementSounds);
			
			l_CSlot.Gear = a_CGear;
			a_CGear.Slot = l_CSlot;
			a_CGear.transform.position = l_CSlot.transform.position;
		}
		else
		{
			Debug.LogWarning("Couldn't find a slot for the gear");
		}
	}
	
	private GearPlacementSlot GetSlot(GearPlacementGear a_CGear)
	{
		Vector3 l_vGearPosition = a_CGear.transform.position;
		
		foreach(GearPlacementSlot l_CSlot in OpenSlots)
		{
			Vector3 l_vSlotPosition = l_CSlot.transform.position;
			// Matching the slot's z to the gear's makes only x and y distance count; the first
			// free open slot within PlacementDistance wins, otherwise the home slot is returned.
			l_vSlotPosition.z = l_vGearPosition.z;
		
			if(l_CSlot.Gear == null && Vector3.Distance(l_vGearPosition, l_vSlotPosition) < PlacementDistance)
			{
				return l_CSlot;
			}
		}
		
		return a_CGear.HomeSlot;
	}
	
	public override bool CanBeActive
	{
		get
		{
			return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
		}
	}
	
	protected override void Update()
	{
		if (CanBeActive)
		{
			if (!Active)
			{
				Active = true;
			}
		}
		else
		{
			Active = false;
		}
		base.Update();
	}

	public override void Skip()
	{
		StartCoroutine(OnSkip());
	}

	private IEnumerator OnSkip()
	{
		while(GoalSlot.Gear == null)
		{
			// Repeats 100-unit backward turns of the goal gear, each over MoveTime, until GoalSlot
			// holds a gear.
			yield return StartCoroutine(GoalGear.Move(-100.0f, MoveTime));
		}
	}
}
