/*
 * Links an object to the amulet through a MetaState controller. On a state change, the LinkedBool
 * entry for the current state decides whether the object is registered with Amulet or
 * unregistered. It also plays the full, not-full and return clips on one Animation, and starts the
 * OnAmuletUsed queue when AmuletUsed is called. Destroying the component unregisters it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AmuletUser : MonoBehaviour, IMetaStateControlled
{
    public ActionQueue OnAmuletUsed;

    [SerializeField]
    public Animation m_animation;

    [SerializeField]
    public AnimationClip m_amuletFullClip;
    
    [SerializeField]
    public AnimationClip m_amuletNotFullClip;

    [SerializeField]
    public AnimationClip m_amuletReturnClip;

    protected MetaState m_controller;

    [HideInInspector]
    public LinkedBool[] Info = new LinkedBool[0];

    public void AmuletUsed()
    {
        if(OnAmuletUsed)
        {
            OnAmuletUsed.StartActionQueue();
        }
    }

    #region IMetaStateControlled
    
    public MetaState Controller
    {
        get
        {
            // In the editor outside play mode the controller is looked up again on every read, so
            // hierarchy edits are picked up. At runtime the lookup runs only while the cached
            // value is null.
            if ((Application.isEditor && !Application.isPlaying) || (m_controller == null))
            {
                m_controller = MetaState.FindController(transform);
            }
            return m_controller;
        }
        set { m_controller = value; }
    }

    #endregion

    public bool AmuletFullEffect()
    {
		if (m_amuletFullClip == null)
		{
			return false;
		}
        m_animation.clip = m_amuletFullClip;
        m_animation.Play();
		return true;
    }
    
    public bool AmuletNotFullEffect()
    {
		if (m_amuletNotFullClip == null)
		{
			return false;
		}
        m_animation.clip = m_amuletNotFullClip;
        m_animation.Play();
		return true;
    }
    
    public Coroutine AmuletReturnEffect()
    {
        // The returned Coroutine ends only after waiting the clip's length, so a caller that
        // yields on it resumes once the return clip has had time to play through.
        return StartCoroutine(_AmuletReturnEffect());
    }
    
    public IEnumerator _AmuletReturnEffect()
    {
        m_animation.clip = m_amuletReturnClip;
        m_animation.Play();
        
        yield return new WaitForSeconds(m_animation.clip.length);
    }

    #region IMetaStateControlled

    public void OnMetaStateChange()
    {
        if (Info[Controller.State].val)
        {
            Amulet.RegisterUser(this);
        }
        else
        {
            Amulet.UnregisterUser(this);
        }
    }

    public void SyncToMetaState()
    {
        if(Controller != null)
        {
            Controller.StandardSync(this, ref Info);
        }
    }

    #endregion

    protected void Reset()
    {
        Info = new LinkedBool[0];
        SyncToMetaState();
    }

    private void OnDestroy()
    {
        Amulet.UnregisterUser(this);
    }
}
