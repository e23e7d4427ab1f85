/*
 * Scrolls a looping lens view driven by an Offset wrapped into [0,1). Each frame UpdateOffset
 * turns the change since the last frame into texture scroll, wrapped X movement of Movers and
 * scaled movement of ParallaxMovers, then tracks the goal band and picks lighting sprites. Update
 * runs that step first. While Active, it fires OnComplete once Offset has stayed on goal for
 * GoalActivateTime, and it applies each scroller's own drift.
 */
using UnityEngine;

[System.Serializable]
public class ScrollerData
{
   public Renderer	Scroller          ;
   public Vector2 	ScrollRate        ;
   Material m_CMaterial;
   
   /// <summary>
   /// Fetches the renderer's material on first use and caches it, so Scroller must be assigned by
   /// then.
   /// </summary>
   public Material AttachedMaterial
   {
      get
      {
        if (m_CMaterial == null)
         { m_CMaterial = Scroller.renderer.material; }
        return m_CMaterial;
      }
   }
   
   public float XScale
   {
      get
        { return Scroller.transform.localScale.x; }
   }
   
   /// <summary>
   /// Constant drift: adds ScrollRate per second to the same texture offset that UpdateOffset
   /// shifts.
   /// </summary>
   public void Update()
   {
   	AttachedMaterial.SetTextureOffset("_MainTex",AttachedMaterial.GetTextureOffset("_MainTex") + ScrollRate * Time.deltaTime);
   }
}

[System.Serializable]
public class ParallaxMover
{
 public Transform	Target         ;
 public float	MoveFraction   ;
}


public class LensMover : MonoBehaviour
{
   public float			GoalOffset				;
   public float      GoalRadius				;
   public float      GoalActivateTime		;
   public float      StartOffset				;
   
   public ActionQueue	OnGoalEntered							;
   public ActionQueue	OnGoalLeft  							;
   public ActionQueue	OnComplete  							;
   
   public ScrollerData[] Scrollers		;
   public Transform[]	Movers				;
   
   public bool			LimitMovement		;
   public float			LeftLimit 			;
   public float			RightLimit			;
   public ParallaxMover[]	ParallaxMovers       ;
 
   public Sprite			FrontPlate			;
   public Sprite			BackPlate			;
   public SpriteUV[]		Lighting				;
   public SpriteUV		GoalLighting		;
   
   public float 		Offset				;

   
   private float			m_fOldOffset		;
   private bool 			m_bOnGoal			;
   private float        m_fGoalEnteredTime;
	private bool			m_bActive			;
	
	public bool Active
	{
		get { return m_bActive; }
	}
   
   private void UpdateOffset()
   {
      // Wraps values above -1 into [0,1): -0.1 becomes 0.9, and 1.2 becomes 0.2.
      Offset   = (Offset + 1.0f) % 1.0f;
      if (LimitMovement)
      {
         if (Offset < LeftLimit) Offset = LeftLimit;
         else if (Offset > RightLimit) Offset = RightLimit;
      }
     
      float fDeltaOffset      = Offset - m_fOldOffset;
      Vector2 vScroll;
      foreach (ScrollerData CData in Scrollers)
      	{
      		vScroll = CData.AttachedMaterial.GetTextureOffset("_MainTex");
				vScroll.x += fDeltaOffset;
				CData.AttachedMaterial.SetTextureOffset("_MainTex",vScroll);
      	}
      
      // Converts the fraction into world units, so a change of 1 in Offset moves Movers by one
      // full X-scale width.
      fDeltaOffset   *= transform.localScale.x;

      foreach (Transform CMove in Movers)
      {
         float fNewValue = CMove.position.x - fDeltaOffset;
         // Keeps X within half a width of zero by adding or removing a single width: with width
         // 2048, X 1100 becomes -948.
         fNewValue += ( (fNewValue > transform.localScale.x * 0.5f) ? -transform.localScale.x : (fNewValue < transform.localScale.x * -0.5f) ? transform.localScale.x : 0 );
         CMove.position = new Vector3(fNewValue,CMove.position.y,CMove.position.z);
         // Objects outside (-1024, 1024) are deactivated, and SetActive is called only when the
         // state changes.
         bool bVisible = ( CMove.position.x > -1024 && CMove.position.x < 1024);
         if (bVisible != CMove.gameObject.activeSelf) CMove.gameObject.SetActive(bVisible);
      }

      if (ParallaxMovers != null) foreach (ParallaxMover CMove in ParallaxMovers)
      {
         float fNewValue = CMove.Target.position.x - fDeltaOffset * CMove.MoveFraction;
         fNewValue += ( (fNewValue > transform.localScale.x * 0.5f) ? -transform.localScale.x : (fNewValue < transform.localScale.x * -0.5f) ? transform.localScale.x : 0 );
         CMove.Target.position = new Vector3(fNewValue,CMove.Target.position.y,CMove.Target.position.z);
         bool bVisible = ( CMove.Target.position.x > -1024 && CMove.Target.position.x < 1024);
         if (bVisible != CMove.Target.gameObject.activeSelf) CMove.Target.gameObject.SetActive(bVisible);
      }
      
      bool bGoal = m_bOnGoal;
      // The distance is not wrapped, so with GoalOffset 0.02 and Offset 0.99 the gap is 0.97, not
      // 0.03.
      m_bOnGoal =  Mathf.Abs(Offset - GoalOffset) < GoalRadius;
      // Events fire only on transitions, and the entry time feeds the hold timer in Update.
      if (m_bOnGoal && !bGoal)
      {
         m_fGoalEnteredTime = Time.time;
         if (OnGoalEntered != null) {OnGoalEntered.StartActionQueue();}
      }
      else if (!m_bOnGoal && bGoal)
      {
         if (OnGoalLeft != null) {OnGoalLeft.StartActionQueue();}
      }
      
     
      if( m_bOnGoal)
      	{
      		if( FrontPlate !=null)
					{
						// Swaps the sprite and the alpha only when the front plate is not already
						// showing the goal lighting.
						if( FrontPlate.m_spriteUV != GoalLighting)
						{
							FrontPlate.SetSpriteUV(GoalLighting);
         				SetAlpha(FrontPlate,1.0f);
						}
					}
      	}
      else if ( Lighting.Length > 0)
      {
      	float fOffsetToGoal    = Offset - GoalOffset;
      	// Distance past the goal, made non-negative so that it lies in [0,1).
      	if (fOffsetToGoal < 0) fOffsetToGoal     += 1.0f;
      	
      	// With 4 frames and a distance of 0.575, fFloat is 2.3, so the front plate shows frame 2,
      	// the back plate shows frame 3, and the front alpha is (1 - 0.3) * 0.5 = 0.35.
      	float fFloat   	     = fOffsetToGoal * Lighting.Length;
      	int	nFloor					 = (int)Mathf.Floor(fFloat);
      	// The modulo wraps a ceiling past the last frame back to frame 0.
      	int	nCeil						 = ((int)Mathf.Ceil(fFloat)) % Lighting.Length;
						
      	if (FrontPlate.m_spriteUV != Lighting[nFloor]) {FrontPlate.SetSpriteUV(Lighting[nFloor]);}
      	if (BackPlate.m_spriteUV != Lighting[nCeil ]) {BackPlate .SetSpriteUV(Lighting[nCeil ]);}
			SetAlpha(FrontPlate,(1.0f - Mathf.Abs(fFloat - nFloor)) * 0.5f);
      }
      
     
      
      // Stored so that the next call applies only the change made since this one.
      m_fOldOffset = Offset;
   }
   
 	private void SetAlpha(Sprite a_CSprite,float a_fAlpha)
	{
		if (a_CSprite != null)
		{
			if (a_CSprite.renderer != null)
			{
				if (a_CSprite.renderer.material != null)
				{
					if (a_CSprite.renderer.material.color.a != a_fAlpha)
						a_CSprite.renderer.material.color = new Color(a_CSprite.renderer.material.color.r,a_CSprite.renderer.material.color.g,a_CSprite.renderer.material.color.b, a_fAlpha);
				}
			}
		}
	}

   
   protected virtual void Update ()
   {
      UpdateOffset();
      if (m_bActive)
            {
               // Clearing m_bActive makes OnComplete fire once and stops both scroller drift and
               // HoldMover steering.
               if (m_bOnGoal && Time.time > m_fGoalEnteredTime + GoalActivateTime && OnComplete != null)
               {
                  OnComplete.StartActionQueue();
                  m_bActive = false;
               }
               
               foreach (ScrollerData CData in Scrollers)
               	{
               	CData.Update();
               	}
               
            }
   }

	protected virtual void Start () 
   {
      m_bActive   = true;
      m_bOnGoal   = false;
      // m_fOldOffset is still 0, so the first UpdateOffset applies the whole StartOffset as one
      // scroll step.
      Offset      = StartOffset;
   }
}
