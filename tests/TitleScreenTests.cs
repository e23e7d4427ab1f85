// The title-screen jobs (A3–A22, H1 in JOBS.md), driven as a player or caller does it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleScreenTests
{
	/// <summary>
	/// Boots with Alice saved as the last profile and checks that the title menu is held back at
	/// first. After Run(0.8f) there is no mode, no Play button and no menu-shown log line. After a
	/// further Run(1f) all three appear and GameGUIManager stays hidden, so the delay ends
	/// somewhere within that combined span.
	/// </summary>
	[Fact]
	public void A3_TitleMenu_AppearsAfterLauncherDelay()
	{
		Game.NewData("Alice");
		Game.SetLastProfile("Alice");
		Game.Boot();
		EngineHost.Run(0.8f);
		Assert.Null(Game.Mode);
		Assert.DoesNotContain("button: Play", Game.Lines);
		Assert.DoesNotContain("BFGLib: LogMainMenuShown", EngineHost.LogLines);

		EngineHost.Run(1f);
		Assert.Equal("main", Game.Mode);
		Assert.Contains("button: Play", Game.Lines);
		Assert.Contains("BFGLib: LogMainMenuShown", EngineHost.LogLines);
		Assert.False(GameGUIManager.Visible);
	}

	[Fact]
	public void A4_MenuFramework_StackModulesButtonOrderAndEscape()
	{
		Game.StartAs("Alice");
		// The input blocker comes from the first SystemGUI found in the scene. Its active flag is
		// checked again at the end, once the state stack has been emptied.
		GameObject blocker = ((SystemGUI)UnityEngine.Object.FindObjectsOfType(typeof(SystemGUI))[0]).m_inputBlocker.gameObject;
		// The buttons must appear in exactly this order in Game.Lines. Labels and other line kinds
		// are filtered out before the comparison.
		Assert.Equal(new[] { "button: Play", "button: Options", "button: Support", "button: Tell a Friend", "button: More Games",
			"button: Terms of Use", "button: Privacy Policy", "button: Exit", "button: Not you?" }, Game.Lines.Where(l => l.StartsWith("button:")));
		Assert.Contains("label: Welcome,", Game.Lines);
		Assert.True(blocker.activeSelf);

		// Pushing a state replaces the main menu's buttons with that state's GUI. Escape then
		// brings back main, so it acts as a pop of the top state.
		SystemGUI.PushState("settings");
		EngineHost.Run(1f);
		Assert.Contains("label: Music Volume", Game.Lines);
		Assert.DoesNotContain("button: Play", Game.Lines);
		Game.Key(KeyCode.Escape);
		Assert.Equal("main", Game.Mode);

		// When the top of the stack names a state with no GUI, a fallback label naming that state
		// is drawn. Popping it reveals main again underneath.
		SystemGUI.SetStateStack("main", "nowhere");
		EngineHost.Run(1f);
		Assert.Contains("label: Mode nowhere has no GUI defined", Game.Lines);
		SystemGUI.PopState();
		EngineHost.Run(1f);
		Assert.Equal("main", Game.Mode);

		// An empty stack leaves no mode and no drawn lines, and it deactivates the input blocker.
		SystemGUI.SetStateStack();
		EngineHost.Run(1f);
		Assert.Null(Game.Mode);
		Assert.Empty(Game.Lines);
		Assert.False(blocker.activeSelf);
	}

	[Fact]
	public void A4_MenuFramework_SmallWindowShowsGoToFullscreenInstead()
	{
		Game.StartAs("Alice");
		// Leaving fullscreen replaces the whole menu with exactly these two lines. Clicking the
		// button restores fullscreen and the normal menu.
		Screen.fullScreen = false;
		EngineHost.Run(0.5f);
		Assert.Equal(new[] { "label: Your current resolution is not supported in windowed mode.", "button: Go to fullscreen mode" }, Game.Lines);
		Game.Click("Go to fullscreen mode");
		Assert.True(Screen.fullScreen);
		Assert.Contains("button: Play", Game.Lines);

		// A 1280x1024 windowed resolution keeps the normal menu, so the replacement depends on the
		// window size and not on windowed mode alone.
		Screen.SetResolution(1280, 1024, false);
		EngineHost.Run(0.5f);
		Assert.Contains("button: Play", Game.Lines);
	}

	/// <summary>
	/// Adds a button of the given type under the GUI root. It gets a TaggedText label, the state
	/// name in m_statePushed and the menu returned by TitleScene.Signup. Extra fields come as
	/// name/value pairs for a second Configure call, so they are applied after the shared ones.
	/// </summary>
	static void AddStateButton(GameObject gui, Type type, string label, string state, params object[] fields)
	{
		TaggedText text = ScriptableObject.CreateInstance<TaggedText>();
		text.text = label;
		GameObject button = TitleScene.Child(gui, label, type);
		TitleScene.Configure(button, "m_buttonLabel", text, "m_menu", TitleScene.Signup(Game.MainMenu(gui), 8), "m_statePushed", state);
		TitleScene.Configure(button, fields);
	}

	[Fact]
	public void A6_StateChangeButton_PushesItsStateOrPops()
	{
		// An empty state name makes the button pop instead of push, which is why Close Menu
		// pressed on main leaves no mode at all.
		Game.StartAs("Alice", gui =>
		{
			AddStateButton(gui, typeof(StateChangeButton), "Change Profile", "profiles");
			AddStateButton(gui, typeof(StateChangeButton), "Close Menu", "");
		});
		Game.Click("Change Profile");
		Assert.Equal("profiles", Game.Mode);
		// Cancel returns from the profile list to main, so Close Menu is clicked from main.
		Game.Click("Cancel");
		Game.Click("Close Menu");
		Assert.Null(Game.Mode);
		Assert.DoesNotContain("button: Play", Game.Lines);
	}

	[Fact]
	public void A6_StateChangeButtonWithFlags_ShowsOnlyDesktopButtons()
	{
		// Only desktop-flagged buttons are drawn here. Mobile sets just the iOS and Android flags
		// and stays hidden. BFG Desktop also sets m_BFGOnly and is still shown, so this host
		// passes that check too.
		Game.StartAs("Alice", gui =>
		{
			AddStateButton(gui, typeof(StateChangeButtonWithFlags), "BFG Desktop", "settings", "m_showOnDesktop", true, "m_BFGOnly", true);
			AddStateButton(gui, typeof(StateChangeButtonWithFlags), "Any Desktop", "settings", "m_showOnDesktop", true);
			AddStateButton(gui, typeof(StateChangeButtonWithFlags), "Mobile", "settings", "m_showOnIOS", true, "m_showOnAndroid", true);
		});
		Assert.Contains("button: BFG Desktop", Game.Lines);
		Assert.Contains("button: Any Desktop", Game.Lines);
		Assert.DoesNotContain("button: Mobile", Game.Lines);
		Game.Click("BFG Desktop");
		Assert.Equal("settings", Game.Mode);
	}

	[Fact]
	public void A11_ChooseProfile_WelcomesTheChosenProfile()
	{
		// With two profiles and Alice last used, the welcome shows Alice. Choosing Bob makes him
		// current, and a fresh launch still greets Bob, so the choice is stored as the last
		// profile.
		Game.NewData("Alice", "Bob");
		Game.SetLastProfile("Alice");
		Game.Launch();
		Assert.Contains("label: Alice", Game.Lines);
		Game.Click("Not you?");
		Assert.Equal("profiles", Game.Mode);
		Assert.Contains("button: Cancel", Game.Lines);

		Game.Click("Bob");
		Assert.Equal("main", Game.Mode);
		Assert.Equal("Bob", ProfileManager.CurrentProfile.Name);
		Assert.Contains("label: Bob", Game.Lines);
		Game.Launch();
		Assert.Contains("label: Bob", Game.Lines);
	}

	[Fact]
	public void A12_CreateProfile_NewProfileBecomesCurrent()
	{
		// With no profiles the launch opens straight in profile creation, and that screen offers
		// no Cancel. Typing a name and pressing Return creates the profile's folder and makes it
		// current.
		Game.NewData();
		Game.Launch();
		Assert.Equal("profiles/createNew", Game.Mode);
		Assert.DoesNotContain("button: Cancel", Game.Lines);
		Game.Type("Alice");
		Game.Key(KeyCode.Return);
		Assert.Equal("main", Game.Mode);
		Assert.Equal("Alice", ProfileManager.CurrentProfile.Name);
		Assert.True(Directory.Exists(Game.ProfileFolder("Alice")));
		Assert.Contains("label: Alice", Game.Lines);
	}

	[Fact]
	public void A12_CreateProfile_RefusesBlankAndTakenNames()
	{
		Game.StartAs("Alice");
		Game.Click("Not you?");
		Game.Click("New Profile");
		// A name made only of spaces is refused with a prompt, and the creation screen stays open.
		Game.Type("   ");
		Game.Click("Ok");
		Assert.Equal("profiles/createNew", Game.Mode);
		Assert.Contains("label: Please choose a different name.", Game.Lines);

		// Three backspaces remove the three spaces before typing. The name alice differs from
		// Alice only in case yet is refused, so the profile count stays at one and Alice remains
		// current.
		Game.Type("\b\b\balice");
		Game.Click("Ok");
		Assert.Equal("profiles/createNew", Game.Mode);
		Assert.Contains("textfield: alice", Game.Lines);
		Assert.Single(ProfileManager.Profiles);
		Assert.Equal("Alice", ProfileManager.CurrentProfile.Name);
	}

	[Fact]
	public void A13_DeleteProfile_RemovesItsFiles()
	{
		Game.NewData("Alice", "Bob");
		Game.SetLastProfile("Bob");
		Game.Launch();
		Game.Click("Not you?");
		// The delete button has an empty label, so it is clicked by the empty string. Here it
		// targets Alice, as the label on the confirm screen shows, while Bob is current.
		Game.Click("");
		Assert.Equal("profiles/confirmDelete", Game.Mode);
		Assert.Contains("label: Alice", Game.Lines);
		Game.Click("Yes, delete");
		Assert.Equal("profiles", Game.Mode);
		Assert.False(Directory.Exists(Game.ProfileFolder("Alice")));
		Assert.DoesNotContain("button: Alice", Game.Lines);
		Assert.Equal(new[] { "Bob" }, ProfileManager.Profiles.Select(p => p.Name));
	}

	[Fact]
	public void A14_CorruptProfile_IsDroppedAndPlayerChoosesAnother()
	{
		Game.NewData("Alice", "Bob");
		// Every file in Bob's folder is overwritten with text that is not a profile, so his data
		// can no longer be read.
		foreach (string file in Directory.GetFiles(Game.ProfileFolder("Bob")))
		{
			File.WriteAllText(file, "not a profile");
		}
		Game.SetLastProfile("Bob");
		Game.Launch();
		// Clicking Play with the broken profile current leads to the corruption notice and the
		// deletion of Bob's folder. Ok then clears SystemGUI.NotifyProfilesCorrupted and routes to
		// the profile list, which now shows only Alice.
		Game.Click("Play");
		Assert.Equal("corruptedProfile", Game.Mode);
		Assert.Contains("label: One or more profiles are corrupted. The corrupted profiles have been lost.", Game.Lines);
		Assert.False(Directory.Exists(Game.ProfileFolder("Bob")));

		Game.Click("Ok");
		Assert.False(SystemGUI.NotifyProfilesCorrupted);
		Assert.Equal("profiles", Game.Mode);
		Assert.Contains("button: Alice", Game.Lines);
		Assert.DoesNotContain("button: Bob", Game.Lines);
	}

	[Fact]
	public void A14_ProfileRouting_NoProfilesNoCurrentAndUnavailableContent()
	{
		Game.NewData();
		Game.Launch();
		Assert.Equal("profiles/createNew", Game.Mode);

		// Profiles that exist with no last profile set lead to the chooser. Like creation with no
		// profiles, the chooser offers no Cancel.
		Game.NewData("Alice", "Bob");
		Game.Launch();
		Assert.Equal("profiles", Game.Mode);
		Assert.DoesNotContain("button: Cancel", Game.Lines);
		Game.Click("Alice");

		// The unavailable-content state is forced onto the stack directly. Its Ok button returns
		// to main.
		SystemGUI.SetStateStack("unavailableContent");
		EngineHost.Run(1f);
		Assert.Contains("label: This profile has progressed beyond the content available in this version of the game.", Game.Lines);
		Game.Click("Ok");
		Assert.Equal("main", Game.Mode);
	}

	[Fact]
	public void A15_Settings_VolumesAndFullscreenAreSavedAcrossRestart()
	{
		AudioClip voice = new AudioClip { length = 9f }, effect = new AudioClip { length = 9f };
		Game.StartAs("Alice", gui => TitleScene.Configure(gui.transform.Find("Settings").gameObject,
			"m_voiceVolumeFeedback", new[] { voice }, "m_SFXVolumeFeedback", new[] { effect }));
		// Finds the one AudioSource whose clip is the given clip and reads its volume. Single
		// throws if there is no such source or more than one.
		Func<AudioClip, float> sample = clip => UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Single(s => s.clip == clip).volume;
		// Starts in 1280x1024 fullscreen so that clicking Fullscreen in settings switches to
		// windowed.
		Screen.SetResolution(1280, 1024, true);
		Game.Click("Options");
		Assert.Equal("settings", Game.Mode);
		Assert.Contains("BFGLib: LogOptionsShown", EngineHost.LogLines);
		// The slider indices map 0 to music, 1 to voice and 2 to effects, as the final volume
		// check shows. Slider 1 set to 0.5 makes the voice feedback clip play at 0.5.
		EngineHost.SetSlider(1, 0.5f);
		EngineHost.Run(0.5f);
		Assert.Equal(0.5f, sample(voice));
		EngineHost.SetSlider(0, 0.25f);
		EngineHost.SetSlider(2, 0.75f);
		Game.Click("Fullscreen");
		Assert.Equal(0.75f, sample(effect));
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, new[] { AudioManager.BGMVolume, AudioManager.VoiceVolume, AudioManager.SFXVolume });
		Assert.False(Screen.fullScreen);
		Game.Click("Ok");
		Assert.Equal("main", Game.Mode);

		// After a relaunch the three volumes and the windowed state come back, so they were saved
		// when Ok was pressed.
		Game.Launch();
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, new[] { AudioManager.BGMVolume, AudioManager.VoiceVolume, AudioManager.SFXVolume });
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void A16_SettingsDifficulty_ExpertIsKeptWithTheProfile()
	{
		// One option is shared by both setups and by both difficulty sets that Game.Difficulty
		// builds: Casual with false, Expert with true.
		OptionBool expert = ScriptableObject.CreateInstance<OptionBool>();
		Action<GameObject> setUp = gui =>
		{
			// DestroyImmediate removes the stock Settings object at once, so only the new
			// SettingsDifficultyMenu child carries the name Settings.
			UnityEngine.Object.DestroyImmediate(gui.transform.Find("Settings").gameObject);
			TitleScene.Configure(TitleScene.Child(gui, "Settings", typeof(SettingsDifficultyMenu)), "m_width", 500f,
				"m_versionRect", TitleScene.Area(0, 740, 200, 28), "m_menus", new[] { TitleScene.Signup(Game.MainMenu(gui), 1) },
				"m_voiceVolumeFeedback", new AudioClip[0], "m_SFXVolumeFeedback", new AudioClip[0], "m_isExpertOption", expert,
				"m_casualSet", Game.Difficulty("Casual", expert, false), "m_expertSet", Game.Difficulty("Expert", expert, true));
		};
		Game.StartAs("Alice", setUp);
		Game.Click("Options");
		Assert.Contains("toggle[x]: Casual", Game.Lines);
		Assert.Contains("toggle[ ]: Expert", Game.Lines);
		Game.Click("Expert");
		Assert.True(expert.Value);
		Assert.Contains("toggle[x]: Expert", Game.Lines);

		// The option is reset by hand. Relaunching with the same setup sets it true again, so the
		// choice is restored from Alice's profile.
		expert.Value = false;
		Game.Launch(setUp);
		Assert.True(expert.Value);
	}

	[Fact]
	public void A17_Quit_ExitButtonQuits()
	{
		Game.StartAs("Alice");
		Assert.False(EngineHost.QuitRequested);
		Game.Click("Exit");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void A17_QuitWithConfirm_QuitsOnlyOnYes()
	{
		Game.StartAs("Alice", gui =>
		{
			// The plain Exit button is swapped for one that pushes confirm_quit. No returns to
			// main without quitting, and only Yes requests the quit.
			UnityEngine.Object.DestroyImmediate(gui.transform.Find("Exit").gameObject);
			TitleScene.Configure(TitleScene.Child(gui, "Exit", typeof(QuitWithConfirmButton)), "m_menu", TitleScene.Signup(Game.MainMenu(gui), 10), "m_confirmQuitState", "confirm_quit");
			TitleScene.Configure(TitleScene.Child(gui, "Confirm Quit", typeof(ConfirmQuit)), "m_drawWidth", 400f);
		});
		Game.Click("Exit");
		Assert.Equal("confirm_quit", Game.Mode);
		Assert.Contains("label: Are you sure you want to exit?", Game.Lines);
		Game.Click("No, don't exit");
		Assert.Equal("main", Game.Mode);
		Assert.False(EngineHost.QuitRequested);
		Game.Click("Exit");
		Game.Click("Yes, exit");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void A21_WebServices_ButtonsReachBFGLib()
	{
		Game.StartAs("Alice");
		// Each click must reach the library in this exact order, after the log line from showing
		// the menu. Terms of Use and Privacy Policy each log an event before they open. The mode
		// stays main throughout.
		foreach (string button in new[] { "Support", "Tell a Friend", "Terms of Use", "Privacy Policy", "More Games" })
		{
			Game.Click(button);
		}
		Assert.Equal(new[] { "BFGLib: LogMainMenuShown", "BFGLib: ShowSupport", "BFGLib: LogTellAFriendTapped", "BFGLib: SendFriendTell",
			"BFGLib: FlurryEvent Opened Terms of Use", "BFGLib: ShowTermsOfUse", "BFGLib: FlurryEvent Opened Privacy Policy",
			"BFGLib: ShowPrivacyPolicy", "BFGLib: ShowMoreGames" }, EngineHost.LogLines.Where(l => l.StartsWith("BFGLib:")));
		Assert.Equal("main", Game.Mode);
	}

	/// <summary>
	/// The guide file lives in streaming assets at the path PurchaseGuideButton names. The tests
	/// write it before a launch and delete it afterwards.
	/// </summary>
	static readonly string s_guideFile = Path.Combine(Paths.StreamingAssetsPath, PurchaseGuideButton.kUrlFilePath);

	/// <summary>
	/// Builds an OptionSet whose single setter writes show into a new OptionBool. During setup it
	/// registers that set as the BuildLayerOptions resource and adds a PurchaseGuideButton bound to
	/// the option.
	/// </summary>
	static void LaunchWithPurchaseGuide(bool show)
	{
		OptionBool option = ScriptableObject.CreateInstance<OptionBool>();
		OptionSet set = ScriptableObject.CreateInstance<OptionSet>();
		set.m_setters = new[] { new OptionSetter { m_bool = option, m_value = show } };
		BuildLayerOptions build = ScriptableObject.CreateInstance<BuildLayerOptions>();
		TitleScene.Set(build, "m_sets", new[] { set });
		Game.StartAs("Alice", gui =>
		{
			EngineHost.RegisterResource("BuildLayerOptions", build);
			TitleScene.Configure(TitleScene.Child(gui, "Purchase Guide", typeof(PurchaseGuideButton)),
				"m_menu", TitleScene.Signup(Game.MainMenu(gui), 7), "m_showButtonOption", option);
		});
	}

	[Fact]
	public void A22_PurchaseGuide_OpensTheUrlFromStreamingAssets()
	{
		// The finally deletes the file even when an assert fails, so later tests don't find it.
		try
		{
			File.WriteAllText(s_guideFile, "http://guide.example/strategy\n");
			LaunchWithPurchaseGuide(true);
			Assert.Contains("button: Purchase Guide", Game.Lines);
			Game.Click("Purchase Guide");
			Assert.Equal(new[] { "http://guide.example/strategy" }, EngineHost.OpenedUrls);
		}
		finally
		{
			File.Delete(s_guideFile);
		}
	}

	[Fact]
	public void A22_PurchaseGuide_HiddenWithoutOptionOrWebAddress()
	{
		try
		{
			// The button is hidden in three cases: the option is false, the address lacks its
			// scheme, or the file is absent. Only the scheme differs between the first two writes.
			File.WriteAllText(s_guideFile, "http://guide.example/strategy\n");
			LaunchWithPurchaseGuide(false);
			Assert.DoesNotContain("button: Purchase Guide", Game.Lines);
			File.WriteAllText(s_guideFile, "guide.example/strategy\n");
			LaunchWithPurchaseGuide(true);
			Assert.DoesNotContain("button: Purchase Guide", Game.Lines);
			// File.Delete does not throw for a missing file, so the second delete in the finally
			// is harmless.
			File.Delete(s_guideFile);
			LaunchWithPurchaseGuide(true);
			Assert.DoesNotContain("button: Purchase Guide", Game.Lines);
		}
		finally
		{
			File.Delete(s_guideFile);
		}
	}

	[Fact]
	public void A23_UnlockButton_DrawsNothingAndUnlocksNothing()
	{
		// The PurchaseButton draws no line containing its key. Clicking by that key leaves the
		// full-version option false and the mode at main.
		OptionBool fullVersion = ScriptableObject.CreateInstance<OptionBool>();
		Game.StartAs("Alice", gui => TitleScene.Configure(TitleScene.Child(gui, "Unlock", typeof(PurchaseButton)),
			"m_menu", TitleScene.Signup(Game.MainMenu(gui), 8), "m_fullVersionOption", fullVersion));
		Assert.Contains("button: Exit", Game.Lines);
		Assert.DoesNotContain(Game.Lines, line => line.Contains(PurchaseButton.kFullVersionKey));
		Game.Click(PurchaseButton.kFullVersionKey);
		Assert.False(fullVersion.Value);
		Assert.Equal("main", Game.Mode);
	}

	/// <summary>
	/// Registers a new LocalizationSettings with the given mode. The test below shows that the next
	/// LocalText.Get follows the most recently registered mode.
	/// </summary>
	static void Localization(LocalizationMode mode)
	{
		LocalizationSettings settings = ScriptableObject.CreateInstance<LocalizationSettings>();
		TitleScene.Set(settings, "m_mode", mode);
		EngineHost.RegisterResource("LocalizationSettings", settings);
	}

	[Fact]
	public void H1_LocalText_TitleTextComesFromEnglishTxt()
	{
		// With localization on, the menu text still reads in English and no lookup falls back to
		// the not-found marker. Each listed key must also map to itself.
		Game.StartAs("Alice", gui => Localization(LocalizationMode.On));
		Assert.Contains("button: Play", Game.Lines);
		Game.Click("Options");
		Assert.Contains("label: Music Volume", Game.Lines);
		Game.Click("Ok");
		Game.Click("Not you?");
		Assert.Contains("label: Choose a Profile", Game.Lines);
		Assert.DoesNotContain(Game.Lines, l => l.Contains("<key not found>"));
		foreach (string key in new[] { ResumeButton.kResumeKey, ToTitleButton.kExitToTitleKey, CreditsButton.kCreditsButtonKey,
			ExtraContentButton.kExtraContentButtonKey, DifficultyScreen.kHeaderKey, DifficultyScreen.kCasualDescriptionKey,
			DifficultyScreen.kExpertDescriptionKey, DifficultyScreen.kFooterKey, ExtraContentTeaserScreen.kTeaserHaveCEKey,
			ExtraContentTeaserScreen.kTeaserBuyCEKey, RatingTeaser.kNotNowText, RatingTeaser.kRateText })
		{
			Assert.Equal(key, LocalText.Get(key));
		}
	}

	[Fact]
	public void H1_LocalText_MissingKeyDependsOnMode()
	{
		// Only On mode returns the not-found marker for an unknown key. Development and OFF return
		// the key itself, while a known key still maps to its own text.
		Game.NewData();
		Localization(LocalizationMode.On);
		Assert.Equal("<key not found>", LocalText.Get("No such key"));
		Assert.Equal(ConfirmNewGameWindow.kDeleteQueryKey, LocalText.Get(ConfirmNewGameWindow.kDeleteQueryKey));
		Localization(LocalizationMode.Development);
		Assert.Equal("No such key", LocalText.Get("No such key"));
		Localization(LocalizationMode.OFF);
		Assert.Equal("No such key", LocalText.Get("No such key"));
	}
}
