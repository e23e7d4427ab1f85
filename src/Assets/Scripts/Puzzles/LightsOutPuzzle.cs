/*
 * Tracks a set of buttons through one static instance. CheckComplete plays the switch sound and
 * starts completion once every button is on, Skip turns all buttons on before the base skip, and
 * Update keeps Active matched to CanBeActive each frame.
 */
using UnityEngine;

public class LightsOutPuzzle : Puzzle {
	public LightsOutButton[] Buttons;

	public AudioClip SwitchSound;
	
	protected static LightsOutPuzzle s_CInstance;	

	public bool RandomStart;
	private int m_nButtonsStarted;

	private void Awake() {
		#region singleton enforcement
		if (s_CInstance != null) {
			Debug.LogWarning("An instance of LightsOutPuzzle already exists");
		}
		else {           
			s_CInstance = this;
			m_nButtonsStarted = 0;
		}
		#endregion
	}

	public static void CheckComplete() {
		if (s_CInstance.SwitchSound != null)
			AudioManager.PlaySFX(s_CInstance.SwitchSound);
		
		foreach (LightsOutButton button in s_CInstance.Buttons) {
			if (!button.On)
				return;
		}
		s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
	}

	public override void Skip() {
		if (s_CInstance.SwitchSound != null)
			AudioManager.PlaySFX(s_CInstance.SwitchSound);
		
		foreach (LightsOutButton button in s_CInstance.Buttons) {
			button.On = true;
		}
		base.Skip();
	}

	/// <summary>
	/// Each read increments the started count, so with RandomStart set the first read returns false
	/// and every later read returns true; without it the count is untouched.
	/// </summary>
	public static bool IsRandomStart { 
		get {
			return s_CInstance.RandomStart ? ++s_CInstance.m_nButtonsStarted > 1 : false;
		}
	}
	
	public override bool CanBeActive {
		get { 
			return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
		}
	}

	protected override void Update() {
		if (CanBeActive) {
			if (!Active) {
				Active = true;
			}
		}
		else {
			Active = false;
		}

		base.Update();
	}
	public static bool IsActive {
		get { return s_CInstance.Active; }
	}
}
