/*
 * Runs a connect-the-dots puzzle where dots are reached in array order. NextDot marks the lit dot,
 * and each ConnectTo call advances it and animates a line from the previous dot. Reaching the last
 * dot plays the completion fanfare and the action queue. A helper guides the player to the first
 * dots, and activity is recomputed whenever the MetaState changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Activity/Connect the Dots/Puzzle")]
public class ConnectDotsPuzzle : Puzzle, IMetaStateControlled
{
	public ConnectDotsDot[]  	m_dots;
	public float				m_connectSpeed;
	public Material 			m_lineMaterial;
	public float				m_lineWidth;
	public float 				m_tileWidth;
	public ConnectDotsHelper 	m_helper;
	public AudioClip 			m_drawingSFX;
	
	protected int 				m_nextDot;
	protected MetaState			m_controller;
	
	public float m_hideLinesAfterSeconds = -1.0f; // < 0 creates persistent lines
	
	protected List<LineRenderer> m_lineRenderers = new List<LineRenderer>();

	public override bool CanBeActive
	{
		get	{ return Layer.IsInputLayer( gameObject ) && (Controller.State == Level.States.ZoomedIn); }
	}
	
	public MetaState Controller
	{ 
		set { m_controller = value; }
		get
		{
			// In the editor outside play mode the controller is looked up on every read; otherwise
			// only while none is cached.
			if ( Application.isEditor && !Application.isPlaying || !m_controller)
			{
				m_controller = MetaState.FindController(transform);
			}
			return m_controller; 
		}
	}

	protected int NextDot
	{
		get { return m_nextDot; }
		set 
		{ 
			m_nextDot = value;
			for (int i = 0; i < m_dots.Length; i++)
			{
				// Only the dot at the new index is lit; once the index passes the last dot, none
				// are.
				m_dots[i].On = (i == value);
			}
		}
	}
	
	public void OnMetaStateChange()
	{
		Active = CanBeActive;
		if (Active)
		{
			// Each activation restarts the sequence at the first dot.
			NextDot = 0;
			m_helper.Enable(m_dots[NextDot]);
		}
		else
		{
			for (int i = 0; i < m_dots.Length; i++)
			{
				m_dots[i].On = false;
			}
			m_helper.Disable();
		}
	}
	
	public void SyncToMetaState()
	{
	}
	
	protected void Awake()
	{
		foreach ( ConnectDotsDot dot in m_dots )
		{
			dot.Owner = this;
		}
	}
	
	public void ConnectTo(ConnectDotsDot dot)
	{
		StartCoroutine(ConnectToCoroutine());
	}
	
	protected IEnumerator ConnectToCoroutine()
	{
		int fromDot = NextDot - 1;
		int toDot = NextDot;
		
		NextDot++;
		
		// The first connection draws nothing because there is no previous dot; the helper moves to
		// dot 1 then, and to dot 2, fading, after the second.
		if (NextDot == 1)
		{
			m_helper.MoveTo(m_dots[NextDot]);
		}
		else if (NextDot == 2)
		{
			m_helper.MoveTo(m_dots[NextDot]);
			m_helper.Fade();
		}
		
		if (toDot > 0)
		{	
			AudioManager.PlaySFX(m_drawingSFX);
			
			LineRenderer lr = new GameObject("LineRenderer") { transform = { parent = this.transform } }.AddComponent<LineRenderer>();
	
			m_lineRenderers.Add(lr);
			
			lr.material = m_lineMaterial;
			lr.SetWidth(m_lineWidth, m_lineWidth);
			lr.SetVertexCount(2);
			Vector3 startPoint = m_dots[fromDot].transform.position;
			lr.SetPosition(0, startPoint);
			// The line grows at m_connectSpeed units per second, so dots 4 units apart at speed 2
			// take 2 seconds.
			float connectTime = (startPoint - m_dots[toDot].transform.position).magnitude / m_connectSpeed;
			for (float t = 0; t < connectTime; t+= Time.deltaTime)
			{
				Vector3 endPoint = Vector3.Lerp(startPoint, m_dots[toDot].transform.position, t / connectTime);
				lr.SetPosition(1, endPoint);
				// The texture repeats once per m_tileWidth of drawn length, so a 4-unit line with
				// tile width 0.5 shows it 8 times instead of stretching.
				lr.material.mainTextureScale = new Vector2((startPoint - endPoint).magnitude / m_tileWidth,1.0f);
				yield return 0;
			}
			lr.SetPosition(1, m_dots[toDot].transform.position);
			
		}
		// Completion starts only after the line to the last dot has finished drawing.
		if (toDot+1 >= m_dots.Length)
		{
			StartCoroutine(OnCompleted());
		}
	}
	
		protected override IEnumerator OnCompleted()
		{
			SkippableLockout.Add();

			yield return CompletionFanfare.Go();

			Active = false;

			if (m_hideLinesAfterSeconds >= 0.0f)
			{
				StartCoroutine(HideLinesAfterSeconds(m_hideLinesAfterSeconds));
			}

			SkippableLockout.Subtract();

			if (m_actionQueueOnCompleted)
			{
				m_actionQueueOnCompleted.StartActionQueue();
			}
		}

		protected IEnumerator HideLinesAfterSeconds(float seconds)
		{
			yield return new WaitForSeconds(seconds);
			foreach (LineRenderer lr in m_lineRenderers)
			{
				Destroy(lr.gameObject);
			}
		}
}
