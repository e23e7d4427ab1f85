/*
 * Runs the menu GUI as a singleton with a stack of mode strings. Push, pop and set calls change
 * the stack and start a coroutine that fades out, switches m_currentModeDisplayed and fades back
 * in. Each OnGUI pass checks profile state, sets skin, colour, matrix and shared styles, then
 * calls DrawGUI on every child SystemGUIModule whose ActiveModes contains the displayed mode.
 * Escape either opens the in-game menu or goes to those modules. Windowed play at 800 or fewer
 * vertical pixels shows only a fullscreen prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("")]
public class SystemGUI : MonoBehaviour {
	public delegate void OnExitToTitleHandler();
	public static event OnExitToTitleHandler OnExitToTitleCleanup;

	/// <summary>
	/// Set by the first instance to Awake; later instances log a warning and never replace it.
	/// </summary>
	protected static SystemGUI s_instance;

	[Localizable]
	public const string kDisallowedResolutionMessage = "Your current resolution is not supported in windowed mode." ;
	[Localizable]
	public const string kDisallowedResolutionButton  = "Go to fullscreen mode" ;

	// GUI state variables
	public GUISkin m_guiSkin;
	public float m_guiTransitionDuration;
	public Collider m_inputBlocker;
	public string m_titleSceneName;
	public string[] m_adModes;

	protected string m_currentModeDisplayed;
	protected bool m_guiTransitioning;
	protected float m_guiFadeParam;
	protected Stack<string> m_stateStack = new Stack<string>();
	protected SystemGUIModule[] m_guiModules;

	public static bool IsOpen
	{
		get
		{
			// Open while a mode is displayed or a fade is running, including the fade-out after
			// the last state is popped.
			return s_instance ? s_instance._IsOpen : false;
		}
	}

	public static GUIStyle LocalButtonStyle { get; set; }
	public static GUIStyle LocalLabelStyle { get; set; }
	
	public static bool NotifyProfilesCorrupted { get; set; }
	public static bool LockGUI { get; set; }
	
	public static void StartMainMenu()
	{
		if (BFGLibSettings.EnableBFGLib)
			BFGLib.LogMainMenuShown();

		s_instance.PushMainMenu();
	}

	public static void StartInGameMenu()
	{
		s_instance.PushInGameMenu();
	}

	public static void StartFlexibleCenteredBox(float width)
	{
		// Uses the full normal-screen height with flexible space above and below, so the box is
		// centered vertically; each call must be matched by EndFlexibleCenteredBox.
		GUILayout.BeginArea(CenteredRectFromSize(new Vector2(width, Screenx.NormalScreen.height)));
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(s_instance.m_guiSkin.box);
	}

	public static void EndFlexibleCenteredBox()
	{
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}

	public static Rect CenteredRectFromSize(Vector2 size)
	{
		// For example, a width of 1024 and a size of 400 gives x = (1024 - 400) / 2 = 312.
		return new Rect((Screenx.NormalScreen.width - size.x) / 2.0f,
						(Screenx.NormalScreen.height - size.y) / 2.0f,
						size.x,
						size.y);
	}

	public static void PushState(string state)
	{
		if(s_instance)
			s_instance._PushState(state);
	}
	public static void PopState()
	{
		if(s_instance)
			s_instance._PopState();
	}
	public static void SetStateStack(params string[] newStack)
	{
		if(s_instance)
			s_instance._SetStateStack(newStack);
	}
	public static void OnExitToTitle()
	{
		if(OnExitToTitleCleanup != null)
		{
			OnExitToTitleCleanup();
		}
	}

	public static string GetCurrentMode()
	{
		if(s_instance)
		{
			return s_instance.CurrentMode;
		}
		Debug.LogError("No instance of SystemGUI");
		return null;
	}
	public static string GetTitleSceneName()
	{
		if(s_instance)
		{
			return s_instance.m_titleSceneName;
		}
		Debug.LogError("No instance of SystemGUI");
		return null;
	}

	protected string CurrentMode
	{
		get
		{
			// The top of the stack is the requested mode, which can differ from
			// m_currentModeDisplayed while a fade runs.
			return m_stateStack.Count > 0 ? m_stateStack.Peek() : null;
		}
	}

	protected virtual void TransitionTo(string newMode)
	{
		StartCoroutine(TransitionToCoroutine(newMode));
	}

	protected virtual bool _IsOpen
	{
		get
		{
			return m_currentModeDisplayed != null || m_guiTransitioning;
		}
	}

	protected virtual void PushMainMenu()
	{
		ProfileManager.RefreshProfiles();
		// Picks the last-used profile before ProfileErrorCheck, so a missing or corrupted profile
		// redirects the stack before "main" is pushed.
		ProfileManager.CurrentProfile = ProfileManager.GetLastProfile();
		ProfileErrorCheck();

		// Pushes "main" only on an empty stack, so a redirect made by ProfileErrorCheck is not
		// covered.
		if(CurrentMode == null)
			PushState("main");
	}

	protected virtual void PushInGameMenu()
	{
		if(CurrentMode == null)
		{
			PushState("ingame");
		}
	}

	protected virtual IEnumerator TransitionToCoroutine(string newMode)
	{
		m_guiTransitioning = true;
		// Fade-out over m_guiTransitionDuration seconds: with 0.5, at 0.25 s the parameter is 0.5.
		// The mode switches only after this loop, so the old mode stays visible as it fades.
		for(float i = 0; i < m_guiTransitionDuration; i += Time.deltaTime)
		{
			m_guiFadeParam = Mathf.Lerp(1, 0, i / m_guiTransitionDuration);
			yield return 1;
		}
		m_currentModeDisplayed = newMode;
		for(float i = 0; i < m_guiTransitionDuration; i += Time.deltaTime)
		{
			m_guiFadeParam = Mathf.Lerp(0, 1, i / m_guiTransitionDuration);
			yield return 1;
		}
		m_guiFadeParam = 1;
		m_guiTransitioning = false;
	}

	protected virtual Color GetGUIColour()
	{
		// The alpha is doubled, so the GUI is fully opaque once the fade parameter reaches 0.5.
		if(m_guiTransitioning || LockGUI)
			return new Color(1, 1, 1, m_guiFadeParam * 2);
		else
			return Color.white;
	}

	protected virtual void _PushState(string state)
	{
		m_stateStack.Push(state);
		TransitionTo(state);
	}

	protected virtual void _PopState()
	{
		if(m_stateStack.Count == 0)
		{
			Debug.LogError("Tried to pop empty UI stack");
		}
		else
		{
			m_stateStack.Pop();
			if(m_stateStack.Count > 0)
				TransitionTo(m_stateStack.Peek());
			else
				TransitionTo(null);
		}
	}

	protected virtual void _SetStateStack(string[] newStack)
	{
		m_stateStack.Clear();
		// Items are pushed in order, so the last array element ends up on top; for { "main",
		// "profiles" }, "profiles" is shown and popping returns to "main".
		for(int i = 0; i < newStack.Length; i++)
			m_stateStack.Push(newStack[i]);
		// No transition runs when the new top already matches the displayed mode, which avoids a
		// fade on every repeated call.
		if(m_currentModeDisplayed != CurrentMode)
			TransitionTo(CurrentMode);
	}

	protected virtual void Awake()
	{
		if(s_instance != null)
		{
			Debug.LogWarning("Multiple instances of SystemGUI singleton");
			return;
		}

		s_instance = this;
	}

	protected virtual void Start()
	{
		// Modules are collected once in Start, so a module added under this object later is never
		// drawn.
		m_guiModules = GetComponentsInChildren<SystemGUIModule>();
	}

	protected virtual void Update()
	{
		if(!m_guiTransitioning && !LockGUI && Input.GetKeyDown(KeyCode.Escape))
		{
			// When gameplay GUI is visible and interactive with no lockout or popup, Escape opens
			// the in-game menu; that call does nothing if a state is already on the stack.
			if(GameGUIManager.Visible && GameGUIManager.Interactive && !SkippableLockout.Active && !PopupMessageDisplay.IsOpen)
				StartInGameMenu();
			else 
			{
				// Otherwise Escape goes to every module whose ActiveModes contains the displayed
				// mode.
				foreach(var module in m_guiModules)
					if (System.Array.Exists<string>(module.ActiveModes, (x) => {return x == m_currentModeDisplayed;} ))
						module.HandleEscape();
			}
		}
	}

	protected virtual void OnGUI()
	{
		OnGUI_Predisplay();

		// Sanity check the resolution
		if(!Screen.fullScreen)
		{
			// Currently applies to any windowed mode at 800 or fewer vertical pixels; it blocks
			// input and returns before any mode is drawn, leaving only the fullscreen button.
			if(Screen.currentResolution.height <= 800)
			{
				m_inputBlocker.gameObject.SetActive(true);
				GUI.skin = m_guiSkin;
				StartFlexibleCenteredBox(600);
				GUILayout.Label(kDisallowedResolutionMessage);
				if(GUILayout.Button(kDisallowedResolutionButton))
				{
					Screen.fullScreen = true;
				}
				EndFlexibleCenteredBox();
				return;
			}
		}

		if(m_currentModeDisplayed != null)
		{
			bool drawn = false;
			// More than one module can share a mode, and each one is drawn; the fallback label
			// appears only if none match.
			foreach(var module in m_guiModules)
				if(System.Array.Exists<string>(module.ActiveModes, (x) => {return x == m_currentModeDisplayed;} ))
				{
					module.DrawGUI();
					drawn = true;
				}

			if(!drawn)
			{
				StartFlexibleCenteredBox(400);
				GUILayout.Label("Mode " + m_currentModeDisplayed + " has no GUI defined");
				EndFlexibleCenteredBox();
			}
		}
	}

	protected virtual void OnGUI_Predisplay()
	{
		// Running the check on every pass while a mode is set makes profile changes redirect the
		// GUI right away.
		if(CurrentMode != null)
		{
			ProfileErrorCheck();
		}

		m_inputBlocker.gameObject.SetActive(IsOpen);

		if(IsOpen)
		{
			GUI.skin = m_guiSkin;
			// Disabling controls during fades and while LockGUI is set prevents clicks on a mode
			// that is changing.
			GUI.enabled = !m_guiTransitioning && !LockGUI;
			GUI.color = GetGUIColour();
			// Offsets the GUI by 10 * (1 - fade) units along y, so the content slides as it fades;
			// at full fade it sits at its normal place.
			GUI.matrix = Matrix4x4.TRS(Vector3.up * 10 * (1 - m_guiFadeParam), Quaternion.identity, Vector3.one) * Screenx.AdjustedMatrix;

			// Styles are rebuilt on every open pass and read by modules through LocalButtonStyle
			// and LocalLabelStyle during their DrawGUI calls.
			LocalButtonStyle = FontManager.MakeSubstituteStyle(GUI.skin.button);
			LocalLabelStyle = FontManager.MakeSubstituteStyle(GUI.skin.label, true);
		}
	}

	protected virtual void ProfileErrorCheck()
	{
		if(NotifyProfilesCorrupted)
		{
			// The CurrentMode checks stop the stack from being reset and a transition from
			// restarting on every pass.
			if(CurrentMode != "corruptedProfile")
			{
				SetStateStack(new string[] { "corruptedProfile" });
			}
		}
		else if(ProfileManager.Profiles.Length == 0)
		{
			if(ProfileSettings.AllowMultipleProfiles)
			{
				if(CurrentMode != "profiles/createNew")
				{
					SetStateStack(new string[] { "main", "profiles/createNew" });
				}
			}
			else
			{
				// With single-profile play, an unnamed profile is created instead of asking for a
				// name.
				ProfileManager.CurrentProfile = ProfileManager.CreateProfile(string.Empty);
			}
		}
		else if(ProfileManager.CurrentProfile == null && CurrentMode != "profiles")
		{
			SetStateStack(new string[] { "main", "profiles" });
		}
	}

	protected virtual void StackTrace()
	{
		var array = m_stateStack.ToArray();
		string str = string.Empty;
		// ToArray returns the top first, so the loop runs backward and prints from bottom to top,
		// for example " > main > profiles".
		for(int i = array.Length - 1; i >= 0; i--)
			str += " > " + array[i];

		// print the stack
		GUI.Label(new Rect(0,
		                   0,
		                   Screen.width,
		                   32),
		          str);

		GUI.Label(new Rect(0,
		                   32,
		                   Screen.width,
		                   32),
		          m_currentModeDisplayed ?? "NULL");
	}

}
