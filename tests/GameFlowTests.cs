// The jobs that lead from the title into the game and back (A1, A2, A7–A10, A18–A20 in JOBS.md), driven as a player or caller does it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the title-to-game flow through the engine host as a player or caller would: helpers
/// register scenes and resources, the test clicks, taps or presses keys, then checks the loaded
/// level, the GUI mode, state variables and log lines. Many tests relaunch with Game.Launch and the
/// same setUp delegate to see what the saved profile restores. Because Boot resets the engine
/// before calling setUp, setUp must re-register every scene and resource each time. The Logos
/// folder under streaming assets is the one piece of disk state outside the data folder, so the
/// tests that write it delete it in finally blocks.
/// </summary>
public class GameFlowTests
{
	const string kHall = "Hall";
	const string kBonus = "Bonus";

	/// <summary>
	/// The name of the scene the engine last loaded; assertions compare it with scene names such as
	/// kHall or TitleScene.kName.
	/// </summary>
	static string Level
	{
		get { return Application.loadedLevelName; }
	}

	// A game scene as the editor would save it: a Node, configured before it wakes.
	static void Scene(string name, Action<Node> configure = null)
	{
		// Only a delegate is registered, so the Node and the configure call happen when the scene
		// is loaded, not when Scene is called.
		EngineHost.RegisterScene(name, delegate
		{
			Node node = new GameObject("Node").AddComponent<Node>();
			if (configure != null)
			{
				configure(node);
			}
		});
	}

	// A state variable kept in Resources/StateVariables, so the profile saves and loads it.
	static StateBool Var(string name)
	{
		// Registering under the StateVariables resources folder is what lets tests find the
		// variable again by name with StateManager.FindVariable, e.g. "main game complete".
		StateBool variable = ScriptableObject.CreateInstance<StateBool>();
		variable.name = name;
		EngineHost.RegisterResource(StateManager.kResourcesFolder + "/" + name, variable);
		return variable;
	}

	/// <summary>
	/// Not registered as a resource, so the same object stays in the test's hands across
	/// relaunches; only a saved option set can change it there.
	/// </summary>
	static OptionBool Option(bool value)
	{
		OptionBool option = ScriptableObject.CreateInstance<OptionBool>();
		option.Value = value;
		return option;
	}

	/// <summary>
	/// The fields are name/value pairs, as in "m_menu", menuSlot, which Configure sets on the new
	/// child's components.
	/// </summary>
	static GameObject Add(GameObject gui, string name, Type type, params object[] fields)
	{
		GameObject child = TitleScene.Child(gui, name, type);
		TitleScene.Configure(child, fields);
		return child;
	}

	static TaggedText Text(string text)
	{
		TaggedText tagged = ScriptableObject.CreateInstance<TaggedText>();
		tagged.text = text;
		return tagged;
	}

	// The title scene's CustomPlayHandler, whose queue moves to a scene.
	static void PlayHandler(string scene)
	{
		// The queue needs the profile lock; the handler must be built after the title has loaded,
		// so that it is part of that scene's objects.
		GameObject host = new GameObject("On Play");
		MoveToNodeAction move = host.AddComponent<MoveToNodeAction>();
		move.m_nodeName = scene;
		ActionQueue queue = host.AddComponent<ActionQueue>();
		queue.m_actions = new Action[] { move };
		queue.m_requiresProfileLock = true;
		new GameObject("Custom Play").AddComponent<CustomPlayHandler>().OnPlay = queue;
	}

	static bool Playing(AudioClip clip)
	{
		// True if any AudioSource in any loaded scene is playing the clip.
		return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Any(s => s.clip == clip && s.isPlaying);
	}

	static int Count(string name)
	{
		// Counts objects by exact name; A2 uses it to check each persistent "(Clone)" prefab
		// exists once after arriving.
		return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Count(o => o.name == name);
	}

	static byte[] Png(int width, int height)
	{
		// A 33-byte buffer whose unset bytes stay zero; only the fixed header and the two sizes
		// are written.
		byte[] png = new byte[33];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
		// Width goes at offset 16 and height at 20, each as four bytes in the reverse of
		// BitConverter's order.
		BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(png, 16);
		BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(png, 20);
		return png;
	}

	/// <summary>
	/// Shared by both A1 tests; each deletes it when done.
	/// </summary>
	static readonly string s_logos = Path.Combine(Paths.StreamingAssetsPath, "Logos");

	// A logo scene before the title: a camera, a Node that brings the title prefabs (input), the parade with a tap collider.
	static GameObject LogoScene(params byte[][] logos)
	{
		// Files are named Logo0.png, Logo1.png and so on, in the order the logos are passed.
		Directory.CreateDirectory(s_logos);
		for (int i = 0; i < logos.Length; i++)
		{
			File.WriteAllBytes(Path.Combine(s_logos, "Logo" + i + ".png"), logos[i]);
		}
		// NewData resets the engine, so it must come before the registrations; TitleScene.Register
		// makes the parade's next scene loadable.
		Game.NewData("Alice");
		TitleScene.Register();
		GameObject parade = null;
		EngineHost.RegisterScene("Logos", delegate
		{
			GameObject camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			Node node = new GameObject("Node").AddComponent<Node>();
			node.m_titleInitOnly = true;
			node.m_sceneHasGUI = false;
			parade = new GameObject("Parade", typeof(MeshRenderer), typeof(Animation), typeof(BoxCollider), typeof(DynamicLogoParade));
			// The tap collider follows this scale; A1's tap test presses the mouse without moving
			// the camera or parade.
			parade.transform.localScale = new Vector3(20, 20, 1);
			AnimationClip clip = new AnimationClip();
			clip.name = "Logo";
			clip.length = 1f;
			parade.GetComponent<Animation>().playAutomatically = false;
			parade.GetComponent<Animation>().clip = clip;
			// Configure wires the parade to its own Animation and renderer and names the title as
			// the scene to load once the logos are done.
			TitleScene.Configure(parade, "m_animation", parade.GetComponent<Animation>(), "m_renderer", parade.GetComponent<MeshRenderer>(), "m_nextScene", TitleScene.kName);
		});
		EngineHost.LoadScene("Logos");
		// Set inside the delegate, so it is non-null here only because LoadScene has already run
		// that delegate.
		return parade;
	}

	[Fact]
	public void A1_LogoParade_ShowsEachLogoThenLoadsTheNextScene()
	{
		try
		{
			// The second logo is three bytes rather than an image; the later assertion expects a
			// texture width of 8 for it, not a size taken from the file.
			GameObject parade = LogoScene(Png(64, 32), new byte[] { 1, 2, 3 });
			// With a 1-second clip per logo: at 0.5 s the first logo shows, at 1.5 s the second,
			// and by 2.5 s the title has loaded.
			EngineHost.Run(0.5f);
			Assert.Equal(64, parade.GetComponent<Renderer>().material.mainTexture.width);
			Assert.True(parade.GetComponent<Animation>().isPlaying);
			EngineHost.Run(1f);
			Assert.Equal(8, parade.GetComponent<Renderer>().material.mainTexture.width);
			Assert.True(parade.GetComponent<Animation>().isPlaying);
			EngineHost.Run(1f);
			Assert.Equal(TitleScene.kName, Level);
		}
		finally
		{
			Directory.Delete(s_logos, true);
		}
	}

	[Fact]
	public void A1_LogoParade_TapSkipsTheRest()
	{
		try
		{
			LogoScene(Png(64, 32), Png(16, 16));
			EngineHost.Run(0.5f);
			// Pressed and held, not released; within 0.2 s the title must already be loaded,
			// skipping the second logo.
			EngineHost.SetMouse(new Vector2(512, 384), true);
			EngineHost.Run(0.2f);
			Assert.Equal(TitleScene.kName, Level);
		}
		finally
		{
			Directory.Delete(s_logos, true);
		}
	}

	[Fact]
	public void A2_ArriveAtNode_InitsOnceSavesMarksVisitedAndPlaysItsSound()
	{
		// Sixty-second clips, so both are still playing when checked half a second after arrival.
		AudioClip music = new AudioClip(), wind = new AudioClip();
		music.length = wind.length = 60f;
		StateBool visited = null;
		// Runs on every launch and re-creates the variable, so visited always refers to the newest
		// instance.
		Action<GameObject> setUp = gui =>
		{
			visited = Var("visited " + kHall);
			EngineHost.RegisterResource("GameInitPrefabs/Inventory", EngineHost.Prefab("Inventory", typeof(DontDestroyOnLoad)));
			Scene(kHall, node => { node.m_BGM = music; node.m_ambient = wind; });
		};
		Game.StartAs("Alice", setUp);
		Game.Click("Play");
		Node.LoadNode(kHall);
		// Right after LoadNode the game is paused; half a second later arrival has finished and
		// time runs again.
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(kHall, StateManager.CurrentLocationVar().Value);
		Assert.True(visited.Value);
		Assert.True(Playing(music) && Playing(wind));
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Count("Managers(Clone)"), Count("SystemGUI(Clone)"), Count("Inventory(Clone)") });

		// A relaunch reads the saved profile, so the location saved on arrival is still the hall.
		Game.Launch(setUp);
		Assert.Equal(kHall, StateManager.CurrentLocationVar().Value);
	}

	[Fact]
	public void A2_ArriveAtNode_ProfileReloadsOnFirstGameNodeOnlyAndSavesOnlyWhenAsked()
	{
		StateBool door = null;
		Action<GameObject> setUp = gui =>
		{
			door = Var("door open");
			// Arrival here does not save, which the relaunch below depends on.
			Scene(kHall, node => node.m_saveOnArrival = false);
		};
		Game.StartAs("Alice", setUp);
		door.Value = true;
		Game.Click("Play");
		// The value set before Play is lost because the profile is reloaded on entering the first
		// game node.
		Assert.False(door.Value);

		door.Value = true;
		Node.LoadNode(kHall);
		EngineHost.Run(0.5f);
		// A second game node does not reload the profile, so this value survives.
		Assert.True(door.Value);
		Assert.Equal(kHall, StateManager.CurrentLocationVar().Value);

		Game.Launch(setUp);
		// Nothing was saved, so the relaunch brings back the start scene as location and the door
		// closed.
		Assert.Equal(TitleScene.kStartScene, StateManager.CurrentLocationVar().Value);
		Assert.False(door.Value);
	}

	[Fact]
	public void A7_Play_StartsTheGameThenContinuesWhereSaved()
	{
		Action<GameObject> setUp = gui => { GameScene.Register(); Scene(kHall); };
		Game.StartAs("Alice", setUp);
		Game.Click("Play");
		Assert.Equal(TitleScene.kStartScene, Level);
		Assert.Null(Game.Mode);
		// Each tap is followed by two seconds so that any animation or state change it starts can
		// finish before the next tap.
		foreach (string name in new[] { "Key", "Slot(Clone)", "Lock", "Lamp 0", "Lamp 2", "Lamp 4", "Lamp 6", "Lamp 8" })
		{
			Game.Tap(GameObject.Find(name));
			EngineHost.Run(2f);
		}
		// Only these three variables end up true, in this order.
		Assert.Equal(new[] { "got key=True", "lamps lit=True", "lock open=True" }, StateManager.GetStateArray().Where(v => v.EndsWith("True")));
		Node.LoadNode(kHall);
		EngineHost.Run(0.5f);

		Game.Launch(setUp);
		Game.Click("Play");
		Assert.Equal(kHall, Level);
		Assert.True(((StateBool)StateManager.FindVariable("lamps lit")).Value);
	}

	[Fact]
	public void A7_SingleProfile_NewGameRecreatesTheProfile()
	{
		Action<GameObject> setUp = gui =>
		{
			ProfileSettings settings = ScriptableObject.CreateInstance<ProfileSettings>();
			// With multiple profiles off, the title offers New Game only once a saved game exists.
			TitleScene.Set(settings, "m_allowMultipleProfiles", false);
			EngineHost.RegisterResource("ProfileSettings", settings);
			Scene(kHall);
		};
		Game.StartAs("Alice", setUp);
		Assert.DoesNotContain("button: New Game", Game.Lines);
		Game.Click("Play");
		Node.LoadNode(kHall);
		EngineHost.Run(0.5f);

		Game.Launch(setUp);
		Assert.Equal(new[] { "button: Continue", "button: New Game" }, Game.Lines.Take(2));
		Game.Click("New Game");
		Assert.Equal("confirmNewGame", Game.Mode);
		Game.Click("No");
		Assert.Equal("main", Game.Mode);
		Game.Click("New Game");
		// Yes recreates the profile under the same name, leaving exactly one profile and loading
		// the start scene.
		Game.Click("Yes");
		Assert.Equal(TitleScene.kStartScene, Level);
		Assert.Equal("Alice", ProfileManager.CurrentProfile.Name);
		Assert.Single(ProfileManager.Profiles);
	}

	// The title's Play button replaced by the difficulty one, with its bonus-content settings, and the difficulty screen.
	static void PlayDifficulty(GameObject gui, OptionBool expert, OptionBool bonusVisible, OptionBool bonusUnlocked, params object[] fields)
	{
		// Destroyed at once so that Find("Play") and the menu never see the old button beside its
		// same-named replacement.
		UnityEngine.Object.DestroyImmediate(gui.transform.Find("Play").gameObject);
		GameObject play = Add(gui, "Play", typeof(PlayDifficultyButton), "m_menu", TitleScene.Signup(Game.MainMenu(gui), 0),
			"m_startScene", TitleScene.kStartScene, "m_profileLocationVar", StateManager.CurrentLocationVar(), "m_extraContentStartScene", kBonus,
			"m_extraContentStartedVar", Var("bonus started"), "m_normalContentCompleteVar", Var("main game complete"),
			"m_extraContentVisibleOption", bonusVisible, "m_extraContentUnlockedOption", bonusUnlocked);
		TitleScene.Configure(play, fields);
		// The two option sets differ only in the value they give the expert option.
		Add(gui, "Difficulty", typeof(DifficultyScreen), "m_displayWidth", 400f, "m_buttonMinWidth", 100f,
			"m_casualDifficulty", Game.Difficulty("Casual", expert, false), "m_expertDifficulty", Game.Difficulty("Expert", expert, true));
		Scene(kHall);
		Scene(kBonus);
		// An empty upsell scene, enough for the level-name assertions.
		EngineHost.RegisterScene(UpsellScreen.SceneName, delegate { });
	}

	[Fact]
	public void A8_NewGame_ChosenDifficultyIsKeptAndThePlayQueueRuns()
	{
		OptionBool expert = Option(false);
		Action<GameObject> setUp = gui => PlayDifficulty(gui, expert, Option(false), Option(false));
		Game.StartAs("Alice", setUp);
		PlayHandler(kHall);
		Game.Click("Play");
		Assert.Equal("difficulty", Game.Mode);
		// Escape leaves the difficulty screen without choosing, back to the main menu.
		Game.Key(KeyCode.Escape);
		Assert.Equal("main", Game.Mode);
		Game.Click("Play");
		Game.Click("Expert");
		Assert.True(expert.Value);
		Assert.Equal(kHall, Level);

		expert.Value = false;
		// Reset by hand, then relaunched: the chosen difficulty comes back from the profile's
		// saved option sets.
		Game.Launch(setUp);
		Assert.True(expert.Value);
	}

	[Fact]
	public void A8_SavedGame_BonusUpsellWhileLockedBonusStartOnceUnlocked()
	{
		OptionBool unlocked = Option(false);
		Action<GameObject> setUp = gui => PlayDifficulty(gui, Option(false), Option(true), unlocked);
		// Makes the profile look like a saved game past the main story before Play is clicked.
		void Resume()
		{
			StateManager.CurrentLocationVar().Value = kHall;
			((StateBool)StateManager.FindVariable("main game complete")).Value = true;
		}
		Game.StartAs("Alice", setUp);
		Resume();
		Game.Click("Play");
		Assert.Equal(UpsellScreen.SceneName, Level);
		Assert.False(unlocked.Value);
		unlocked.Value = true;
		// Once unlocked, leaving the upsell goes on into the bonus scene.
		UpsellScreen.Leave();
		EngineHost.Run(1f);
		Assert.Equal(kBonus, Level);

		Game.Launch(setUp);
		Resume();
		Game.Click("Play");
		Assert.Equal(kBonus, Level);
	}

	[Fact]
	public void A8_SavedGame_ContentLockShowsUnavailableUnlessUnlocked()
	{
		OptionBool unlock = Option(false);
		// The unlock option is wrapped in an OptionChecker; the lock itself is the "beyond this
		// version" state variable.
		Action<GameObject> setUp = gui => PlayDifficulty(gui, Option(false), Option(false), Option(false),
			"m_contentUnLockOption", new OptionChecker(unlock), "m_contentLockBool", Var("beyond this version"));
		void Resume(bool beyondThisVersion)
		{
			StateManager.CurrentLocationVar().Value = kHall;
			((StateBool)StateManager.FindVariable("beyond this version")).Value = beyondThisVersion;
		}
		Game.StartAs("Alice", setUp);
		Resume(true);
		Game.Click("Play");
		Assert.Equal("unavailableContent", Game.Mode);
		// The content-lock message is shown on the title, which stays loaded.
		Assert.Equal(TitleScene.kName, Level);
		Game.Click("Ok");
		Resume(false);
		Game.Click("Play");
		Assert.Equal(kHall, Level);

		Game.Launch(setUp);
		Resume(true);
		unlock.Value = true;
		Game.Click("Play");
		Assert.Equal(kHall, Level);
	}

	static void CustomPlay(GameObject gui)
	{
		UnityEngine.Object.DestroyImmediate(gui.transform.Find("Play").gameObject);
		// Field names are those of CustomPlayButton as they stand.
		Add(gui, "Play", typeof(CustomPlayButton), "m_CMenu", TitleScene.Signup(Game.MainMenu(gui), 0), "ProfileLocationVar", StateManager.CurrentLocationVar());
		Scene(kHall);
	}

	[Fact]
	public void A9_CustomPlay_RunsTheScenesPlayQueue()
	{
		Game.StartAs("Alice", CustomPlay);
		PlayHandler(kHall);
		Game.Click("Play");
		Assert.Null(Game.Mode);
		Assert.Equal(kHall, Level);
	}

	[Fact]
	public void A9_CustomPlay_SavedLocationLoadsThatNodeInstead()
	{
		Game.StartAs("Alice", CustomPlay);
		// The handler would go to the start scene; the saved hall location must win over it.
		PlayHandler(TitleScene.kStartScene);
		StateManager.CurrentLocationVar().Value = kHall;
		// A raw click and a single frame, not Game.Click's one-second run, so the node has to load
		// within that frame.
		EngineHost.Click("Play");
		EngineHost.Frame();
		Assert.Equal(kHall, Level);
	}

	// The Collector's Edition button in the main menu, with its teaser screen.
	static void BonusButton(GameObject gui, OptionBool visible, OptionBool unlocked)
	{
		Add(gui, "Bonus", typeof(ExtraContentButton), "m_menu", TitleScene.Signup(Game.MainMenu(gui), 7), "m_extraContentStartScene", kBonus,
			"m_extraContentAvailableVar", Var("bonus available"), "m_extraContentStartedVar", Var("bonus started"), "m_profileLocationVar", StateManager.CurrentLocationVar(),
			"m_collectorsVisibleOption", visible, "m_collectorsUnlockedOption", unlocked, "m_teaseState", "ce_tease", "m_lockedButtonStyle", "button", "m_unlockedButtonStyle", "button");
		Add(gui, "Bonus Teaser", typeof(ExtraContentTeaserScreen), "m_drawWidth", 400f, "m_collectorsUnlockedOption", unlocked, "m_backButtonText", Text("Back"));
		Scene(kBonus);
		EngineHost.RegisterScene(UpsellScreen.SceneName, delegate { });
	}

	[Fact]
	public void A10_BonusContent_LockedLeadsToTheUpsell()
	{
		OptionBool unlocked = Option(false);
		Game.StartAs("Alice", gui => BonusButton(gui, Option(true), unlocked));
		Game.Click("Bonus Content");
		// Both purchase log lines appear, in this order, and no others of that kind.
		Assert.Equal(new[] { "BFGLib: LogPurchaseMainMenuShown", "BFGLib: LogPurchasePayWallShown Main Menu Extra Content" },
			EngineHost.LogLines.Where(l => l.StartsWith("BFGLib: LogPurchase")));
		Assert.Equal(UpsellScreen.SceneName, Level);
		Assert.False(unlocked.Value);
	}

	[Fact]
	public void A10_BonusContent_HiddenTeasedOrStartedByItsOptionsAndProgress()
	{
		OptionBool visible = Option(false), unlocked = Option(false);
		Game.StartAs("Alice", gui => BonusButton(gui, visible, unlocked));
		// Hidden while the visible option is false; after both options change, 0.1 s lets the menu
		// redraw with the button.
		Assert.DoesNotContain("button: Bonus Content", Game.Lines);
		visible.Value = true;
		unlocked.Value = true;
		EngineHost.Run(0.1f);
		Game.Click("Bonus Content");
		Assert.Equal("ce_tease", Game.Mode);
		Assert.Contains(Game.Lines, l => l.StartsWith("label: Complete the main game to unlock the exclusive bonus content!"));
		Game.Click("Back");
		Assert.Equal("main", Game.Mode);

		((StateBool)StateManager.FindVariable("bonus available")).Value = true;
		// Once the variable says the bonus is available, the button starts the bonus scene
		// directly and logs no purchase lines.
		Game.Click("Bonus Content");
		Assert.Equal(kBonus, Level);
		Assert.DoesNotContain(EngineHost.LogLines, l => l.StartsWith("BFGLib: LogPurchase"));
	}

	[Fact]
	public void A18_ExitToTitle_FromTheInGameMenu()
	{
		int cleanups = 0;
		// The event is static, so the handler is removed in finally to keep it from counting calls
		// in later tests.
		SystemGUI.OnExitToTitleHandler cleanup = () => cleanups++;
		SystemGUI.OnExitToTitleCleanup += cleanup;
		try
		{
			Game.StartAs("Alice");
			Game.Click("Play");
			Game.Key(KeyCode.Escape);
			Assert.Equal("ingame", Game.Mode);
			Game.Click("Exit to Title");
			Assert.Equal(TitleScene.kName, Level);
			// The cleanup handlers run once, by the time the title has loaded.
			Assert.Equal(1, cleanups);
			EngineHost.Run(1f);
			Assert.Equal("main", Game.Mode);
		}
		finally
		{
			SystemGUI.OnExitToTitleCleanup -= cleanup;
		}
	}

	static void CreditsScene(StateBool showSpoilers)
	{
		// Short fade and delays so a full roll takes only a few seconds of engine time.
		EngineHost.RegisterScene("Credits", delegate
		{
			Credits credits = new GameObject("Credits").AddComponent<Credits>();
			credits.m_exitToLevel = TitleScene.kName;
			credits.m_skin = ScriptableObject.CreateInstance<GUISkin>();
			credits.m_headingStyle = credits.m_nameStyle = "label";
			credits.m_fadeTime = credits.m_baseDelay = 0.1f;
			credits.m_perNameDelay = 0.02f;
			credits.m_showSpoilerCreditsVar = showSpoilers;
		});
	}

	// Every screen (lines shown together) the credits show until they leave their scene.
	static HashSet<string> WatchCredits()
	{
		HashSet<string> screens = new HashSet<string>();
		// Capped at 1000 frames so credits that never leave their scene cannot hang the test.
		for (int i = 0; i < 1000 && Level == "Credits"; i++)
		{
			EngineHost.Frame();
			// One frame's lines joined with " | " make one screen; the set keeps each screen once.
			screens.Add(string.Join(" | ", Game.Lines));
		}
		return screens;
	}

	[Fact]
	public void A19_Credits_RollThenReturnToTheTitle()
	{
		Game.StartAs("Alice", gui =>
		{
			Add(gui, "Credits", typeof(CreditsButton), "m_menu", TitleScene.Signup(Game.MainMenu(gui), 8), "m_creditsScene", "Credits");
			CreditsScene(null);
		});
		Game.Click("Credits");
		Assert.Equal("Credits", Level);
		HashSet<string> screens = WatchCredits();
		// A heading and its single name share one screen, and the thanks screen starts with its
		// heading and ends with its last three lines.
		Assert.Contains("label: Lead Developer | label: Felix Pemberton", screens);
		Assert.Contains(screens, s => s.StartsWith("label: Special Thanks |") && s.EndsWith("| label: Mr. Pettigrew for the coffee"
			+ " | label: Moonlight Sonata recording by Roland Eastlake for | label: The Musopen Project"));
		// After the roll, 1.5 s more brings the title back in its main menu mode.
		EngineHost.Run(1.5f);
		Assert.Equal(TitleScene.kName, Level);
		Assert.Equal("main", Game.Mode);
	}

	[Fact]
	public void A19_Credits_SpoilerLinesOnlyWhenTheirVariableIsSet()
	{
		// The static credit list is replaced for this test and restored in finally.
		string[] credits = Credits.m_credits;
		try
		{
			// Going by the assertions, the "s\t" line is the one shown only while the spoiler
			// variable is set.
			Credits.m_credits = new[] { "hl\tCast", "Ann Lee", "s\tThe Werewolf", "b\t", "hl\tThanks" };
			StateBool spoilers = ScriptableObject.CreateInstance<StateBool>();
			// A data folder with no profile; the credits scene is loaded directly, without the
			// title.
			Game.NewData();
			CreditsScene(spoilers);
			EngineHost.LoadScene("Credits");
			// Every screen seen is one of these two, so the spoiler line never appears.
			Assert.Superset(new HashSet<string> { "label: Cast | label: Ann Lee", "label: Thanks" }, WatchCredits());

			spoilers.Value = true;
			EngineHost.LoadScene("Credits");
			Assert.Contains("label: Cast | label: Ann Lee | label: The Werewolf", WatchCredits());
		}
		finally
		{
			Credits.m_credits = credits;
		}
	}

	[Fact]
	public void A20_Rate_TeaserThenNotNowReturnsToTheTitle()
	{
		Game.StartAs("Alice", gui =>
		{
			Add(gui, "Rate", typeof(RatingButton), "m_menu", TitleScene.Signup(Game.MainMenu(gui), 9));
			// The teaser box and its text; the rating button loads the "Teaser" scene shown next.
			Add(gui, "Rating Teaser", typeof(RatingTeaser), "m_teaserText", Text("Enjoying the game?"), "m_skin", ScriptableObject.CreateInstance<GUISkin>(),
				"m_boxRect", new Rect(300, 300, 400, 200), "m_teaserScene", "Teaser");
			EngineHost.RegisterScene("Teaser", delegate { });
		});
		Game.Click("Rate");
		Assert.Equal("Teaser", Level);
		Assert.Null(Game.Mode);
		Assert.Contains("BFGLib: FlurryEvent Rating teaser", EngineHost.LogLines);
		Assert.Equal(new[] { "label: Enjoying the game?", "button: Not Now", "button: Rate" }, Game.Lines);
		Game.Click("Not Now");
		Assert.Contains("BFGLib: LogRateMainMenuCanceled", EngineHost.LogLines);
		Assert.Equal(TitleScene.kName, Level);
		// Back on the title, no GUI lines are drawn right away.
		Assert.Empty(Game.Lines);

		EngineHost.Run(1f);
		Game.Click("Rate");
		// Escape also leaves the teaser, but only Not Now logs a cancel, so the log still holds
		// just one.
		Game.Key(KeyCode.Escape);
		Assert.Equal(TitleScene.kName, Level);
		Assert.Single(EngineHost.LogLines, l => l == "BFGLib: LogRateMainMenuCanceled");
	}

	[Fact]
	public void A20_RatingPromptAction_OffersARatingOpportunity()
	{
		Game.StartAs("Alice");
		GameObject host = new GameObject("Rating Prompt");
		ActionQueue queue = host.AddComponent<ActionQueue>();
		queue.m_actions = new Action[] { host.AddComponent<RatingPromptAction>() };
		// Started directly, without the title menu; 0.1 s is enough for the action to log the
		// rating opportunity.
		queue.StartActionQueue();
		EngineHost.Run(0.1f);
		Assert.Contains("BFGLib: RatingOpportunity", EngineHost.LogLines);
	}
}
