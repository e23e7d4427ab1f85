/*
 * Tracks how many amulet slots are filled and shows or returns the amulet for whichever user is
 * currently registered. A static instance lets users register or unregister and lets callers
 * trigger the power; each of those calls, and any change to the subscribed slot count, runs
 * CheckPowerUsable. That method asks the user for a full or not-full effect once, then keeps the
 * amulet marked as presenting until the user leaves, at which point the most recent user's return
 * effect runs.
 */
using UnityEngine;
using System.Collections;

public class Amulet : MonoBehaviour, IStateListener
{
    public StateInt SlotsFilledVar;
    public Transform[] SlotPositions;

	private AmuletUser m_CCurrentUser;
	private AmuletUser m_CMostRecentUser;

    private static Amulet s_CInstance = null;
	private bool m_bAmuletPresenting;
	private Vector3 m_originalPosition;
	
	private bool m_readyForReturn;

    void Awake()
    {
        // Only the first instance becomes the static one; later instances still subscribe but are
        // never reached through the static methods.
        if (s_CInstance == null)
        {
            s_CInstance = this;
        }
        else
        {
            Debug.LogWarning("Multiple instances of Amulet");
        }

        StateManager.Subscribe(SlotsFilledVar, this);
		
		m_originalPosition = transform.position;
    	CheckPowerUsable();
    }

    void OnDestroy()
    {
        StateManager.Unsubscribe(SlotsFilledVar, this);
    }

    public void OnStateChange()
    {
    	CheckPowerUsable();
    }

    public static void TryUsePower()
    {
		if (s_CInstance != null)
		{
			if (s_CInstance.m_CCurrentUser != null)
			{
		        if (s_CInstance.SlotsFilledVar.Value >= s_CInstance.SlotPositions.Length)
		        {
		            // The power is used only when a user is registered and the filled count has
		            // reached the number of slot positions.
		            s_CInstance.StartCoroutine(s_CInstance.UsePower());
		        }
			}
		}
    }
    
    private IEnumerator UsePower()
    {
        MenuElementManager.DisableAllElements();
        // Yielding 1 waits one frame per check until the menu elements report they are done.
        while (MenuElementManager.IsWaiting)
        {
            yield return 1;
        }
        m_CCurrentUser.AmuletUsed();
        SlotsFilledVar.Value = 0;
    }

    public static void RegisterUser(AmuletUser a_CUser)
    {
        // Expects an Amulet to have woken already so that the static instance is set.
        s_CInstance.m_CCurrentUser = a_CUser;
        s_CInstance.CheckPowerUsable();
    }

    public static void UnregisterUser(AmuletUser a_CUser)
    {
        if(s_CInstance.m_CCurrentUser == a_CUser)
        {
            s_CInstance.m_CCurrentUser = null;
        }
        s_CInstance.CheckPowerUsable();
    }

    /// <summary>
    /// Checks if it is time to light the amulet.
    /// </summary>
    public void CheckPowerUsable()
    {
        if (m_CCurrentUser != null)
        {
			m_CMostRecentUser = m_CCurrentUser;
            // While presenting, further slot changes start no new effect; the user's effect method
            // returns whether presenting actually began.
            if (!AmuletPresenting)
            {
                if (SlotsFilledVar.Value >= SlotPositions.Length)
                {
					AmuletPresenting = m_CCurrentUser.AmuletFullEffect();
                }
                else
                {
                    AmuletPresenting = m_CCurrentUser.AmuletNotFullEffect();
                }
            }
        }
        else
        {
			//only animate if we're in the scene
			if (AmuletPresenting && this)
			{
	            AmuletPresenting = false;
	
				//and active in the game object hierarchy
				if (gameObject.activeInHierarchy)
				{
					StartCoroutine(ReturnAmulet());
				}
			}
        }
    }
    
    public IEnumerator ReturnAmulet()
    {
        // Uses the most recent user because the current one is already null when this runs.
        yield return m_CMostRecentUser.AmuletReturnEffect();
    }

    public static Vector3 NextSlotLocation
    {
        get
        {
            // Gives the slot the next filled item goes to, e.g. with 3 slots and 3 filled the
            // index is out of range and Vector3.zero is returned.
            return (s_CInstance.SlotsFilledVar.Value >= 0 &&
                    s_CInstance.SlotsFilledVar.Value < s_CInstance.SlotPositions.Length) ?
                s_CInstance.SlotPositions[s_CInstance.SlotsFilledVar.Value].position : Vector3.zero;
        }
    }
    	
    private bool AmuletPresenting
    {
    	get
    	{
			return m_bAmuletPresenting;
    	}
    	set
    	{
    		m_bAmuletPresenting = value;
    		if (value)
    		{
                // Presenting moves the amulet 1000 units along -x from where it woke; clearing the
                // flag puts it back at that position.
                transform.position = m_originalPosition - Vector3.right * 1000;
			}
			else
			{
    			transform.position = m_originalPosition;
			}
    	}
    }
}
