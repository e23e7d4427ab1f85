/*
 * Menu element that shows one indicator object per filled amulet slot, read from a StateInt it
 * subscribes to. A static instance exposes the world position of the next empty slot.
 */
using UnityEngine;
using System.Collections;

public class AmuletElement : MenuElement, IStateListener
{
    public GameObject[] IndicatorObjects;

    public StateInt SlotsFilledVar;
    
    protected static AmuletElement s_CInstance = null;

    protected override void Awake()
    {
        base.Awake();

        if(s_CInstance != null)
        {
            Debug.LogWarning("Multiple instances of AmuletElement");
        }
        else
        {
            s_CInstance = this;
        }
    }

    protected override void Start()
    {
        base.Start();

        if(SlotsFilledVar != null)
        {
            StateManager.Subscribe(SlotsFilledVar, this);
        }
    }

    protected void OnDestroy()
    {
        if(SlotsFilledVar != null)
        {
            StateManager.Unsubscribe(SlotsFilledVar, this);
        }
    }

    public void OnStateChange()
    {
        if (Open)
        {
            // Only turns indicators on: with 5 indicators and 2 slots filled, indices 0 and 1 are
            // activated and none are deactivated.
            for (int nObjectIter = 0; nObjectIter < IndicatorObjects.Length && nObjectIter < SlotsFilledVar.Value; nObjectIter++)
            {
                IndicatorObjects[nObjectIter].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Plays the opening animation.
    /// </summary>
    protected override IEnumerator PlayOpen()
    {
        // Hides indicators from the filled count upward before the base open runs: 2 filled out of
        // 5 hides indices 2 to 4.
        for (int nObjectIter = SlotsFilledVar == null ? 0 : SlotsFilledVar.Value; nObjectIter < IndicatorObjects.Length; nObjectIter++)
        {
            IndicatorObjects[nObjectIter].SetActive(false);
        }
        yield return StartCoroutine(base.PlayOpen());
    }

    public static Vector3 NextSlotLocation
    {
        get
        {
            // Returns the indicator at the filled count, which is the first empty slot, or
            // Vector3.zero when the count is negative or every slot is full. A registered instance
            // with SlotsFilledVar set is required.
            return (s_CInstance.SlotsFilledVar.Value >= 0 &&
                    s_CInstance.SlotsFilledVar.Value < s_CInstance.IndicatorObjects.Length) ? 
                s_CInstance.IndicatorObjects[s_CInstance.SlotsFilledVar.Value].transform.position : Vector3.zero;
        }
    }
}
