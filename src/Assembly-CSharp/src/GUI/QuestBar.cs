/*
 * Shows the current quest text on a bar that slides open and shut, and pushes the whole bar aside
 * when there is no quest. The quest comes from m_text, indexed by the controlling MetaState's
 * state. OnMetaStateChange starts a coroutine that waits for other effects, plays the complete
 * and/or assign clips, and holds the bar open for m_readingTime. The text is static and written
 * through s_instance, which is set in Awake by the last bar to awake. ProfileReset clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestBar : GameGUIItem, IMetaStateControlled, IProfileDependent
{	
	protected static TaggedText s_currentText;
	protected static QuestBar s_instance;
	
	[SerializeField] private Local3dText m_questText;
	
	[SerializeField] private float m_slideSpeed;
	
	[SerializeField] private Vector3 m_questlessHideOffset;
	
	[SerializeField] private Transform m_hideRoot;
	[SerializeField] private float m_hideSpeed;
	
	protected bool m_userShow = false;
	protected bool m_automaticShow = false;
	
	protected ParamAnimation m_openingParamAnimation;
	
	protected Vector3 m_originalHideRootPosition;
	
	protected float m_hidingParameter;

	[SerializeField] private float m_readingTime = 2.0f;

	[SerializeField] private Animation m_animation;
	[SerializeField] private AnimationClip m_questAssignAnimation;
	[SerializeField] private AnimationClip m_questCompleteAnimation;

	[HideInInspector] public LinkedTaggedText[] m_text = new LinkedTaggedText[0];

	/// <summary>
	/// The setter writes through s_instance, so it must not be called before a QuestBar has awoken.
	/// </summary>
	public static TaggedText CurrentText 
	{ 
		get { return s_currentText; }
		protected set 
		{ 
			s_currentText = value;
			s_instance.m_questText.Text = value;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		s_instance = this;
		
		m_originalHideRootPosition = m_hideRoot.position;
		
		ProfileManager.RegisterDependent(this);
	}
	
	protected void Start()
	{
		m_openingParamAnimation = GetComponent<ParamAnimation>();
	}
	
	protected override void Update()
	{	
		base.Update();
		
		// The bar stays open while the user asks for it or a quest animation runs, but never
		// without a quest.
		bool keepVisible = m_userShow || m_automaticShow;

		if (CurrentText == null)
		{
			keepVisible = false;
			// With no quest, m_hidingParameter rises at m_hideSpeed per second and moves the hide
			// root toward the m_questlessHideOffset position.
			m_hidingParameter += m_hideSpeed * Time.deltaTime;
		}
		else
		{
			m_hidingParameter -= m_hideSpeed * Time.deltaTime;
		}
		
		// Clamping keeps the parameter in 0..1, so a reversal starts moving right away instead of
		// first unwinding any excess.
		m_hidingParameter = Mathf.Clamp01(m_hidingParameter);
		m_hideRoot.position = Vector3.Lerp(m_originalHideRootPosition, m_originalHideRootPosition + m_questlessHideOffset, m_hidingParameter);
		
		if (keepVisible)
		{
			m_openingParamAnimation.Position += m_slideSpeed * Time.deltaTime;
		}
		else
		{
			m_openingParamAnimation.Position -= m_slideSpeed * Time.deltaTime;
		}
	}
	
	protected MetaState m_controller;
	public MetaState Controller
	{
		// In the editor outside play mode the controller is searched for on every access. At
		// runtime the lookup is cached once found.
		get { if ((Application.isEditor && !Application.isPlaying) || !m_controller) { m_controller = MetaState.FindController(this.transform); } return m_controller; }
		set { m_controller = value; }
	}
	
	public void OnMetaStateChange()
	{
		if (Controller == null)
		{
			Debug.LogWarning(this.name + " cannot handle callback without MetaState component");
			return;
		}
		
		// Controller.State indexes m_text. An entry whose text is null means there is no quest in
		// that state.
		StartCoroutine(UpdateTask(m_text[Controller.State].text));
	}
	
	/// <summary>
	/// A new quest with none current plays the assign clip. A null quest with one current plays the
	/// complete clip and then clears it. Replacing one quest with another plays complete, waits for
	/// effects again, swaps the text and plays assign. A null quest with none current does nothing.
	/// m_automaticShow holds the bar open throughout each case.
	/// </summary>
	public IEnumerator UpdateTask(TaggedText tt)
	{
		yield return new WaitForSeconds(1f);
		
		// Avoids the overlap with other animations
		yield return StartCoroutine(WaitOnOtherEffects());
		
		if (CurrentText == null)
		{
			if (tt == null)
			{
				yield break;
			}
			
			m_automaticShow = true;
			
			m_questText.Text = tt;
			CurrentText = tt;
			
			
			yield return StartCoroutine(PlayAndWait(m_questAssignAnimation));
			
			yield return new WaitForSeconds(m_readingTime);
			
			m_automaticShow = false;
		}
		else if (tt == null)
		{			
			m_automaticShow = true;
			
			yield return StartCoroutine(PlayAndWait(m_questCompleteAnimation));
			
			// The text is cleared only after the complete clip, so it stays readable while that
			// clip plays.
			CurrentText = null;
			
			m_automaticShow = false;
		}
		else
		{
			m_automaticShow = true;
			
			yield return StartCoroutine(PlayAndWait(m_questCompleteAnimation));
			
			yield return StartCoroutine(WaitOnOtherEffects());
			
			CurrentText = tt;
			
			yield return StartCoroutine(PlayAndWait(m_questAssignAnimation));
				
			yield return new WaitForSeconds(m_readingTime);
			
			m_automaticShow = false;
		}
	}
	
	private IEnumerator WaitOnOtherEffects()
	{
		// Waits frame by frame until no fader, subtitles or open menu element is showing and the
		// game GUI is visible.
		while(FullscreenFader.Visible || Subtitles.IsPlaying || GameGUIManager.Visible == false || MenuElementManager.IsElementOpen(null)) 
		{ 
			yield return 1; 
		}
	}
	
	private IEnumerator PlayAndWait(AnimationClip clip)
	{
		m_animation.clip = clip;
		m_animation.Play();
		// Waits for the clip's length rather than polling whether the animation is still playing.
		yield return new WaitForSeconds(clip.length);
	}
	
	public void SyncToMetaState()
	{
		if (Controller == null) return;
		// Passes a callback that sets an entry's text to null.
		Controller.StandardSync(this, ref m_text, ltt => ltt.text = null);
	}
	
	public void ProfileReset()
	{
		// Clearing the text makes Update close and hide the bar over the following frames.
		CurrentText = null;
		m_userShow = false;
		m_automaticShow = false;
	}
}
