using UnityEngine;

public class SettingsMenu : SystemGUIModule {
	[Localizable]
	public const string kOptionsKey = "Options";
	[Localizable]
	public const string kMusicVolumeKey = "Music Volume";
	[Localizable]
	public const string kVoiceVolumeKey = "Voice Volume";
	[Localizable]
	public const string kEffectsVolumeKey = "Effects Volume";
	[Localizable]
	public const string kFullscreenKey = "Fullscreen";
	[Localizable]
	public const string kCopyrightKey = "© 2012 Bradafen, © 2012 Veltalia Games Publishing";
	[Localizable]
	public const string kBigFishCopyrightKey = "Big Fish Games and the Big Fish Games logo are trademarks of Big Fish Games, Inc.";
	[Localizable]
	public const string kLefthandedKey = "Left-handed Mode";
	[Localizable]
	public const string kOkKey = "Ok";
	[Localizable]
	public const string kSupportKey = "Support";
	
	public const string kAndroidSupportURL = "http://support.example/help/index.html";
	
	public override string[] ActiveModes {
		get {
			return new string[] { "settings" };
		}
	}
	
	[SerializeField]
	protected float m_width;
	
	[SerializeField]
	protected ScriptableRect m_versionRect;
	
	[SerializeField]
	protected SystemGUIMenuSignup[] m_menus;
	
	[SerializeField]
	protected AudioClip[] m_voiceVolumeFeedback;
	
	[SerializeField]
	protected AudioClip[] m_SFXVolumeFeedback;
	
	[SerializeField]
	protected float m_versionInfoHoldTime = 5.0f;
	
	protected AudioSource m_voiceFeedbackSource;
	protected AudioSource m_sfxFeedbackSource;
	
	protected string m_versionString;
	protected bool m_showRealVersion = false;
	protected string m_imaginaryVersionString;
	
	protected float m_versionInfoHoldTimer;
	
	/// <summary>
	/// Pushing "settings" matches this module's ActiveModes, so Showing becomes true for it.
	/// </summary>
	public void Button() {
		if(GUILayout.Button(LocalText.Get(kOptionsKey), SystemGUI.LocalButtonStyle)) {
			if(BFGLibSettings.EnableBFGLib) {
				BFGLib.LogOptionsShown();
			}
			SystemGUI.PushState("settings");
		}
	}
	
	protected void DrawVolumeControls() {
		GUILayout.Label(LocalText.Get(kMusicVolumeKey), SystemGUI.LocalLabelStyle);
		AudioManager.BGMVolume = GUILayout.HorizontalSlider(AudioManager.BGMVolume, 0.0f, 1.0f);
		
		GUILayout.Label(LocalText.Get(kVoiceVolumeKey), SystemGUI.LocalLabelStyle);
		
		float oldVoiceVolume = AudioManager.VoiceVolume;
		AudioManager.VoiceVolume = GUILayout.HorizontalSlider(AudioManager.VoiceVolume, 0.0f, 1.0f);
		// The feedback source is started on the first change and cached, and later changes only
		// set its volume so dragging doesn't stack clips. A destroyed source compares equal to
		// null, which makes a new clip start.
		if(m_voiceVolumeFeedback.Length > 0 && AudioManager.VoiceVolume != oldVoiceVolume) {
			if(m_voiceFeedbackSource == null) {
				m_voiceFeedbackSource = AudioManager.PlaySFX(m_voiceVolumeFeedback);
			} 
			m_voiceFeedbackSource.volume = AudioManager.VoiceVolume;
		}
		
		GUILayout.Label(LocalText.Get(kEffectsVolumeKey), SystemGUI.LocalLabelStyle);
		
		float oldSFXVolume = AudioManager.SFXVolume;
		AudioManager.SFXVolume = GUILayout.HorizontalSlider(AudioManager.SFXVolume, 0.0f, 1.0f);
		// Same pattern as the voice slider, with its own cached source.
		if(m_SFXVolumeFeedback.Length > 0 && AudioManager.SFXVolume != oldSFXVolume) {
			if(m_sfxFeedbackSource == null) {
				m_sfxFeedbackSource = AudioManager.PlaySFX(m_SFXVolumeFeedback);
			}
			m_sfxFeedbackSource.volume = AudioManager.SFXVolume;
		}
	}
	
	protected GUIStyle BusinessLabelLocalized { get; set; }
	
	protected void DrawFullscreenControls() {
		GUILayout.BeginHorizontal();
		
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocalText.Get(kFullscreenKey), SystemGUI.LocalLabelStyle);
	
		// Toggle returns the new state, and assigning only when it differs avoids setting
		// Screen.fullScreen on every GUI event.
		if(Screen.fullScreen != GUILayout.Toggle(Screen.fullScreen, string.Empty)) {
			Screen.fullScreen = !Screen.fullScreen;
		}
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
	}
	
	protected void DrawHandednessControls() {
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocalText.Get(kLefthandedKey), SystemGUI.LocalLabelStyle);
		HybridInput.MirrorTouchscreenOffset = GUILayout.Toggle( HybridInput.MirrorTouchscreenOffset, string.Empty );
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
	
	protected void DrawOkButton() {
		if(GUILayout.Button(LocalText.Get(kOkKey), SystemGUI.LocalButtonStyle)) {
			// Settings are saved only here; HandleEscape pops the state without saving.
			GameSettings.SaveSettings();
			SystemGUI.PopState();
		}
	}
	
	protected void DrawCopyrightNotice() {
		GUILayout.Label(LocalText.Get(kCopyrightKey), BusinessLabelLocalized);
		if(BFGLibSettings.EnableBFGLib) {
			GUILayout.Label(LocalText.Get(kBigFishCopyrightKey), BusinessLabelLocalized);
		}
	}
	
	protected void DrawVersionInfo() {
		// This is called after EndVertical, so it returns the closed vertical group's rect, and
		// m_versionRect.x acts as an inset from its right edge. For example, rect x 100 and width
		// 400 with version x 10 and width 120 gives 100+400-10-120 = 370, ending 10 short of 500.
		Rect rect = GUILayoutUtility.GetLastRect();
		
		Rect versionInfoRect = new Rect(rect.x + rect.width - m_versionRect.x - m_versionRect.width, 
			rect.y + m_versionRect.y, 
			m_versionRect.width, 
			m_versionRect.height);
			
		GUIStyle versionStyle = new GUIStyle("BusinessLabel");
		versionStyle.alignment = TextAnchor.UpperRight;
		Color adjustedColor = versionStyle.normal.textColor;
		// Draws the text half-transparent. contentColor is global GUI state, so it is reset to
		// white at the end.
		adjustedColor.a = 0.5f;
		GUI.contentColor = adjustedColor;
		
		if(Debug.isDebugBuild) {
			m_showRealVersion = true;
			GUI.Label(versionInfoRect, VersionString, versionStyle);
		} else {
			// RepeatButton reports true while held, so each event adds deltaTime to the timer.
			// Past the hold time the real/placeholder choice flips and the timer restarts; with
			// the default 5 seconds, holding just over 5 seconds toggles once.
			if(GUI.RepeatButton(versionInfoRect, VersionString, versionStyle)) {
				m_versionInfoHoldTimer += Time.deltaTime;
				if(m_versionInfoHoldTimer > m_versionInfoHoldTime) {
					m_showRealVersion = !m_showRealVersion;
					m_versionInfoHoldTimer = 0.0f;
				}									
			} else if(Event.current.type == EventType.Repaint) {
				m_versionInfoHoldTimer = 0.0f;
			}
		}
		GUI.contentColor = Color.white;
	}
	
	protected string VersionString {
		get {
			// Built once on first use. For example, product X, target Y and revision 7 give "X", a
			// new line, then "(Y r7)".
			if(m_versionString == null) {
				m_versionString = string.Format("{0}\n({1} r{2})", VersionInfo.ProductName, VersionInfo.TargetName, VersionInfo.Revision);
				m_imaginaryVersionString = string.Empty;
			}
			
			if(m_showRealVersion) {
				return m_versionString;
			} else {
				return m_imaginaryVersionString;
			}
		}
	}
	
	public override void DrawGUI() {
		BusinessLabelLocalized = FontManager.MakeSubstituteStyle("BusinessLabel");
		
		SystemGUI.StartFlexibleCenteredBox( m_width );		

		GUILayout.Label(LocalText.Get(kOptionsKey));	
		
		GUILayout.Space(35.0f);
		
		DrawVolumeControls();
		
		GUILayout.Space(20.0f);
		
		DrawFullscreenControls();
		
		GUILayout.Space (35.0f);
		
		DrawOkButton();
		
		DrawCopyrightNotice();
		
		GUILayout.EndVertical();
			
		DrawVersionInfo();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
		
	}
	
	public override void HandleEscape() {
		SystemGUI.PopState();
	}
	
	protected void Awake() {
		// Each signup adds the same Options button, so it appears in every listed menu at that
		// menu's drawOrder.
		foreach(var i in m_menus) {
			i.menu.AddButton(Button, i.drawOrder);
		}
	}
}
