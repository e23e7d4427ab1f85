/*
 * Shows the name-entry dialog for the "profiles/createNew" mode and turns a typed or committed
 * name into a new current profile. DrawGUI runs every GUI pass: it calls OnEnter to reset state on
 * the first enabled pass, reads Enter or the Ok button into m_acceptName, and sanitizes and
 * validates the typed name. If ProfileManager creates the profile, the stack is reset to "main"
 * through Exit. m_acceptName lasts one pass only, and m_disallowProfileCreation blocks further
 * creation until OnEnter runs again.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ProfileCreateWindow : SystemGUIModule
{
	[Localizable]
	public const string kEnterNameKey = "What is your Name?";
	[Localizable]
	public const string kNameFailedKey = "Please choose a different name.";
	[Localizable]
	public const string kOkKey = "Ok";
	[Localizable]
	public const string kCancelKey = "Cancel";

	[SerializeField]
	protected float m_newProfileWidth;

	[SerializeField]
	protected int m_maxNameLength;

	protected bool m_active;
	protected bool m_acceptName;
	protected bool m_invalidNotification;
	protected bool m_disallowProfileCreation;
	protected bool m_justCreatedFirstProfile;

	protected string m_typedName = string.Empty;

	public override string[] ActiveModes
	{
		get
		{
			return new string[] { "profiles/createNew" };
		}
	}

	public override void DrawGUI()
	{
		OnEnter();

		SystemGUI.StartFlexibleCenteredBox(m_newProfileWidth);

		// Enter is consumed before the TextField is drawn, so the field never receives it and it
		// counts the same as pressing Ok.
		if (Event.current.type == EventType.keyDown && (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter))
		{
			Event.current.Use();
			m_acceptName = true;
		}

		GUILayout.Label(LocalText.Get(kEnterNameKey), SystemGUI.LocalLabelStyle);
		// Focusing the named control on every pass keeps keyboard input in the name field without
		// a click.
		GUIStyle style = FontManager.MakeSubstituteStyle(GUI.skin.textField, true);
		GUI.SetNextControlName("Input");
		m_typedName = LiveSanitize(GUILayout.TextField(m_typedName, style, GUILayout.Height(50)));
		GUI.FocusControl("Input");
		if(m_invalidNotification)
		{
			GUILayout.Label(LocalText.Get(kNameFailedKey), SystemGUI.LocalLabelStyle);
		}

		m_acceptName |= GUILayout.Button(LocalText.Get(kOkKey), SystemGUI.LocalButtonStyle);

		// m_disallowProfileCreation is set after a success or a cancel, so a second Enter or click
		// while the window fades out cannot create another profile.
		if(m_acceptName && !m_disallowProfileCreation)
		{
			if(Validate(m_typedName))
			{
				var profile = ProfileManager.CreateProfile(m_typedName);
				if(profile == null)
				{
					NotifyInvalid();
				}
				else
				{
					// A count of one right after creation means this was the first profile, which
					// keeps the Cancel button hidden until the window is entered again.
					if(ProfileManager.Profiles.Length == 1)
						m_justCreatedFirstProfile = true;
					ProfileManager.CurrentProfile = profile;
					m_invalidNotification = false;
					m_disallowProfileCreation = true;
					m_typedName = string.Empty;

					Exit();
				}
			}
			else
			{
				NotifyInvalid();
			}

		}

		// Allow cancel
		if(ProfileManager.Profiles.Length > 0 && !m_justCreatedFirstProfile)
		{
			if(GUILayout.Button(LocalText.Get(kCancelKey), SystemGUI.LocalButtonStyle))
			{
				m_disallowProfileCreation = true;
				Exit();
			}
		}

		GUILayout.Space(10);

		SystemGUI.EndFlexibleCenteredBox();
		// Cleared here so that an accept from Enter, the button or CommitName applies to a single
		// pass only.
		m_acceptName = false;
	}

		/// <summary>
		/// Lets other code submit a name as if typed; it is acted on during the next DrawGUI, with
		/// the same validation.
		/// </summary>
		public void CommitName(string name)
		{
			m_typedName = name;
			m_acceptName = true;
		}

	protected void Awake()
	{
	}

	/// <summary>
	/// Cuts the text to m_maxNameLength and turns a lone space into an empty string, so a name
	/// cannot begin as just a space; for example " " becomes "".
	/// </summary>
	protected string LiveSanitize(string s)
	{
		s = s.Substring(0, Mathf.Min(s.Length, m_maxNameLength));
		if(s == " ") s = string.Empty;
		return s;
	}

	/// <summary>
	/// Rejects empty or whitespace-only names: "   " fails, while " Ann" passes.
	/// </summary>
	protected bool Validate(string s)
	{
		return !Regex.IsMatch(s, @"^\s*$");
	}

	protected void NotifyInvalid()
	{
		m_invalidNotification = true;
		m_acceptName = false;
	}

	protected void OnEnter()
	{
		// While GUI.enabled is false, for example during a transition, the window stays inactive
		// and keeps clearing the typed text on every pass.
		if(!m_active)
		{
			m_typedName = string.Empty;
			if(GUI.enabled)
			{
				m_disallowProfileCreation = false;
				m_invalidNotification = false;
				m_active = true;
				m_justCreatedFirstProfile = false;
			}
		}
	}

	protected void Exit()
	{
		// The m_active guard makes repeated Exit calls change the state stack only once per entry.
		if(m_active)
		{
			m_active = false;
			SystemGUI.SetStateStack(new string[] { "main" });
		}
	}
}
