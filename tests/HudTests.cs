// The in-game HUD jobs (A5, B11, C1–C5, C7–C9, E4, E5 in JOBS.md) and the cheat and option-debug gates (M1, M3),
// in the start scene that Play loads, driven by taps, keys and queues.
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
	// A HUD button as the editor would save it: a 100x50 collider and renderer at pos, with the given scripts.
	static GameObject Button(string name, Vector3 pos, params System.Type[] scripts)
	{
		GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(BoxCollider));
		go.transform.position = pos;
		go.transform.localScale = new Vector3(100, 50, 1);
		// Each script is added after the renderer and collider already exist. Any script that
		// looks them up when it is added can then find them.
		foreach (System.Type type in scripts)
		{
			go.AddComponent(type);
		}
		return go;
	}

	static T Act<T>(params object[] fieldsAndValues) where T : Component
	{
		// Arguments come in name/value pairs: even slots hold field names and odd slots hold their
		// values. For example, ("m_showGUI", false) sets one field. An odd count makes the last
		// read run past the array and throw.
		T action = new GameObject(typeof(T).Name).AddComponent<T>();
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			TitleScene.Set(action, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		}
		return action;
	}

	static StateBool Bool(string name)
	{
		StateBool variable = ScriptableObject.CreateInstance<StateBool>();
		variable.name = name;
		return variable;
	}

	static PopupMessage Popup(string key)
	{
		PopupMessage message = ScriptableObject.CreateInstance<PopupMessage>();
		message.key = key;
		return message;
	}

	static SetStateVarsAction SetTrue(StateBool variable)
	{
		// The single setter only names the variable. Tests put this action after the step under
		// test and check the variable to see whether the queue has got past that step.
		return Act<SetStateVarsAction>("m_sets", new[] { new StateVariableSetter { m_bool = variable } });
	}

	/// <summary>
	/// Holds the button down for one frame and releases it on the next, so a press and a release
	/// are both seen at the same screen point. The zoomup and task display tests use it to tap a
	/// spot on the screen rather than a particular object.
	/// </summary>
	static void TapScreen(Vector2 at)
	{
		EngineHost.SetMouse(at, true);
		EngineHost.Frame();
		EngineHost.SetMouse(at, false);
		EngineHost.Frame();
	}

	static GameObject PopupObject
	{
		// Returns the first PopupMessageDisplay found in the scene. Indexing the empty array
		// throws if no popup display has been loaded yet.
		get { return ((PopupMessageDisplay)Object.FindObjectsOfType(typeof(PopupMessageDisplay))[0]).gameObject; }
	}

	[Fact]
	public void A5_InGameMenu_HudButtonOpensItResumeClosesIt()
	{
		Game.StartAs("Alice");
		// The HUD resource is registered inside the callback that Play runs, so the loaded scene
		// builds this HUD and its "Menu Button".
		Game.Play(() => EngineHost.RegisterResource("GameInitPrefabs/HUD", GameScene.Hud()));
		GameObject menu = GameObject.Find("Menu Button");
		Game.Tap(menu);
		EngineHost.Run(1f);
		Assert.Equal("ingame", Game.Mode);
		Assert.Contains("button: Resume Game", Game.Lines);
		Game.Click("Resume Game");
		Assert.Null(Game.Mode);
		Assert.DoesNotContain("button: Resume Game", Game.Lines);
	}

	[Fact]
	public void A5_InGameMenu_NotOpenedWhileTheHudIsHidden()
	{
		Game.StartAs("Alice");
		Game.Play(() => EngineHost.RegisterResource("GameInitPrefabs/HUD", GameScene.Hud()));
		GameObject menu = GameObject.Find("Menu Button");
		// Hiding the HUD takes a frame to apply. After that, neither a tap on the menu button nor
		// Escape opens the menu. Setting Interactive back to true is enough for Escape to work
		// again.
		GameGUIManager.Visible = false;
		EngineHost.Frame();
		Game.Tap(menu);
		Game.Key(KeyCode.Escape);
		Assert.Null(Game.Mode);
		GameGUIManager.Interactive = true;
		Game.Key(KeyCode.Escape);
		Assert.Equal("ingame", Game.Mode);
	}

	[Fact]
	public void C5_Hud_ItemsFollowVisibilityAndInteractivity()
	{
		// Declared outside the delegate so that the setup Play runs can hand the objects back to
		// the test.
		GameObject item = null;
		Renderer glow = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			item = Button("Item", Vector3.zero, typeof(GameGUIItem));
			glow = new GameObject("Glow", typeof(MeshRenderer)).renderer;
			PuzzleScene.Set(item.AddComponent<HoverGlow>(), "m_renderer", new[] { glow }, "m_fadeColour", new[] { true });
		});
		// Hiding the HUD is expected to switch off interactivity too, disable the item's renderer
		// and move it to IgnoreRaycast. Making it interactive again restores all three and makes
		// it visible.
		GameGUIManager.Visible = false;
		EngineHost.Frame();
		Assert.False(GameGUIManager.Interactive);
		Assert.False(item.renderer.enabled);
		Assert.Equal(Layer.IgnoreRaycast, item.layer);
		GameGUIManager.Interactive = true;
		EngineHost.Frame();
		Assert.True(GameGUIManager.Visible);
		Assert.True(item.renderer.enabled);
		Assert.Equal(Layer.Default, item.layer);

		// Hovered, a colour-faded glow rises to half its colour and stays there.
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(item.transform.position), false);
		// The mouse rests over the item without pressing. After a second the glow's colour is
		// white times 0.5, so every channel, alpha included, is 0.5.
		EngineHost.Run(1f);
		Assert.True(glow.enabled);
		Assert.Equal(Color.white * 0.5f, glow.material.color);
	}

	static TaggedText Text(string text)
	{
		TaggedText tagged = ScriptableObject.CreateInstance<TaggedText>();
		tagged.text = text;
		return tagged;
	}

	[Fact]
	public void C7_B11_PopupQueue_HidesTheHudAndWaitsUntilThePlayerDismisses()
	{
		StateBool after = Bool("after");
		ActionQueue queue = null;
		Game.StartAs("Alice");
		// The queue hides the GUI, shows a popup that waits, sets the marker and shows the GUI
		// again. The marker staying false while the popup is open proves the wait holds the queue.
		Game.Play(() => queue = GameScene.Queue(Act<ShowGUIAction>("m_showGUI", false), Act<ShowPopupMessageAction>("m_popupMessage", Popup("Find the key"), "m_wait", true),
			SetTrue(after), Act<ShowGUIAction>("m_showGUI", true)));
		queue.StartActionQueue();
		EngineHost.Run(1f);
		Assert.False(GameGUIManager.Visible);
		Assert.True(PopupMessageDisplay.IsOpen);
		Assert.True(PopupObject.GetComponent<PopupMessageDisplay>().text.Visible);
		Assert.Equal(LocalText.Get("Find the key"), PopupObject.GetComponent<PopupMessageDisplay>().text.Text);
		Assert.False(after.Value);

		// One tap and half a second close the popup. The queue then runs on: the marker turns true
		// and the final ShowGUIAction leaves the HUD interactive.
		Game.Tap(PopupObject);
		EngineHost.Run(0.5f);
		Assert.False(PopupMessageDisplay.IsOpen);
		Assert.False(PopupObject.GetComponent<PopupMessageDisplay>().text.Visible);
		Assert.True(after.Value);
		Assert.True(GameGUIManager.Interactive);
	}

	[Fact]
	public void C7_Popup_EarlyTapIsIgnoredAndASecondMessageIsRefusedAtOnce()
	{
		int cleared = 0;
		Game.StartAs("Alice");
		Game.Play(delegate { });
		PopupMessageDisplay.ShowMessage(Popup("First"), null, () => cleared++);
		EngineHost.Frame();
		// A tap one frame after the popup appears does not close it.
		Game.Tap(PopupObject);
		// A second message while one is open is refused, and its callback runs at once: cleared
		// goes from 0 to 10. The later tap closes "First" and adds 1, giving 11. "Third" then adds
		// 100, giving 111.
		PopupMessageDisplay.ShowMessage(Popup("Second"), null, () => cleared += 10);
		Assert.Equal(10, cleared);
		EngineHost.Run(1f);
		Assert.True(PopupMessageDisplay.IsOpen);
		Assert.Equal(LocalText.Get("First"), PopupObject.GetComponent<PopupMessageDisplay>().text.Text);
		Game.Tap(PopupObject);
		Assert.Equal(11, cleared);

		// Cleared as soon as it shows, a popup still closes.
		PopupMessageDisplay.ShowMessage(Popup("Third"), null, () => cleared += 100);
		EngineHost.Frame();
		PopupMessageDisplay.Clear();
		EngineHost.Run(1f);
		Assert.False(PopupMessageDisplay.IsOpen);
		Assert.Equal(111, cleared);
	}

	static Zoomup ZoomupIn(GameObject root)
	{
		// Clears the static Current through reflection, so a zoomup left by an earlier test cannot
		// count as already open.
		typeof(Zoomup).GetProperty("Current").SetValue(null, null);
		Camera.main.transform.position = new Vector3(0, 0, -3000);
		GameObject go = new GameObject("Zoomup", typeof(Camera));
		// The object stays inactive while the fields are filled in. Zoomup's own start-up code
		// then runs only at SetActive(true), with origin, root, frame and blocker already
		// assigned.
		go.SetActive(false);
		Zoomup zoomup = go.AddComponent<Zoomup>();
		zoomup.m_origin = new GameObject("Origin").transform;
		zoomup.m_origin.position = new Vector3(200, 100, 0);
		zoomup.m_root = root.transform;
		zoomup.m_frame = new GameObject("Frame", typeof(MeshRenderer)).transform;
		zoomup.m_blocker = new GameObject("Blocker", typeof(BoxCollider), typeof(ZoomupBlocker));
		// The blocker is scaled to 1024x768.
		zoomup.m_blocker.transform.localScale = new Vector3(1024, 768, 1);
		go.SetActive(true);
		return zoomup;
	}

	[Fact]
	public void C1_B11_Zoomup_OpensFromAQueueAndATapOutsideClosesIt()
	{
		int opened = 0, closed = 0;
		// The events are static, so the handlers are removed in finally. Otherwise they would keep
		// counting in later tests.
		Zoomup.ZoomupEventHandler onOpen = () => opened++, onClose = () => closed++;
		Zoomup.OnZoomupOpened += onOpen;
		Zoomup.OnZoomupClosed += onClose;
		try
		{
			Zoomup zoomup = null;
			GameObject root = null, hidden = null;
			ActionQueue queue = null;
			Game.StartAs("Alice");
			Game.Play(delegate
			{
				root = new GameObject("Desk");
				hidden = new GameObject("Drawer");
				hidden.layer = Layer.IgnoreRaycast;
				hidden.transform.parent = root.transform;
				zoomup = ZoomupIn(root);
				queue = GameScene.Queue(Act<OpenZoomupAction>("m_zoomup", zoomup));
			});
			// The root and its IgnoreRaycast child get distinct layers: 10 and 11 while the zoomup
			// is closed, 8 and 9 while it is open, and 10 and 11 again after it closes.
			Assert.Equal(new[] { 10, 11 }, new[] { root.layer, hidden.layer });
			Assert.False(zoomup.camera.enabled);
			queue.StartActionQueue();
			EngineHost.Run(1f);
			Assert.Same(zoomup, Zoomup.Current);
			Assert.Equal(zoomup.m_openRect, zoomup.camera.pixelRect);
			Assert.Equal(new[] { 8, 9 }, new[] { root.layer, hidden.layer });
			Assert.Equal(1, opened);

			// (50, 50) is outside the zoomup. One tap there closes it, and each event has fired
			// once.
			TapScreen(new Vector2(50, 50));
			EngineHost.Run(1f);
			Assert.Null(Zoomup.Current);
			Assert.False(zoomup.camera.enabled);
			Assert.Equal(new[] { 10, 11 }, new[] { root.layer, hidden.layer });
			Assert.Equal(1, closed);
		}
		finally
		{
			Zoomup.OnZoomupOpened -= onOpen;
			Zoomup.OnZoomupClosed -= onClose;
		}
	}

	[Fact]
	public void B11_CloseZoomupAction_WaitsForTheCloseAndTapsInsideDoNotClose()
	{
		Zoomup zoomup = null;
		ActionQueue queue = null;
		StateBool after = Bool("after");
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			zoomup = ZoomupIn(new GameObject("Desk"));
			queue = GameScene.Queue(Act<CloseZoomupAction>(), SetTrue(after));
		});
		zoomup.Open();
		EngineHost.Run(1f);
		// A tap at (512, 384) falls inside the open zoomup and leaves it as Current.
		TapScreen(new Vector2(512, 384));
		EngineHost.Run(1f);
		Assert.Same(zoomup, Zoomup.Current);
		queue.StartActionQueue();
		// After 0.25 s, Current is already null but the camera is still on and the marker still
		// false: the queue waits for the close to finish. By 0.75 s the camera is off and the
		// marker is set.
		EngineHost.Run(0.25f);
		Assert.Null(Zoomup.Current);
		Assert.True(zoomup.camera.enabled);
		Assert.False(after.Value);
		EngineHost.Run(0.5f);
		Assert.False(zoomup.camera.enabled);
		Assert.True(after.Value);
	}

	[Fact]
	public void C3_AreaTitle_ShowsTheSceneAreaName()
	{
		SpriteText display = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			GameObject title = new GameObject("Area Title");
			// Kept inactive until m_textDisplay is assigned, so AreaTitle is enabled with its
			// display in place.
			title.SetActive(false);
			display = new GameObject("Text").AddComponent<SpriteText>();
			TitleScene.Set(title.AddComponent<AreaTitle>(), "m_textDisplay", display);
			title.SetActive(true);
			// The source text holds a backslash followed by 't', while the expected value is
			// looked up from a string with a real tab. The escape therefore turns into a tab on
			// the way to the display.
			TitleScene.Set(new GameObject("Setter").AddComponent<AreaTitleSetter>(), "m_areaTitle", Text("Great\\tHall"));
		});
		Assert.Equal(LocalText.Get("Great\tHall"), display.Text);
		// Hide empties the display, and Show puts the same localised title back.
		AreaTitle.Hide();
		Assert.Equal("", display.Text);
		AreaTitle.Show();
		Assert.Equal(LocalText.Get("Great\tHall"), display.Text);
	}

	[Fact]
	public void C4_NodeComplete_BadgeAnimatesWhenTheLastCheckPasses()
	{
		StateBool a = Bool("a"), b = Bool("b");
		Animation badge = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			GameObject go = new GameObject("Badge", typeof(Animation), typeof(NodeCompleteBadge));
			badge = go.animation;
			badge.clip = new AnimationClip { length = 1f };
			// NodeComplete is added to the start scene's existing "Node" object with two checks.
			// The badge plays only once both are true, and it stops again when one turns false.
			GameObject.Find("Node").AddComponent<NodeComplete>().m_checks = new[] { new StateVariableChecker { m_bool = a }, new StateVariableChecker { m_bool = b } };
		});
		a.Value = true;
		Assert.False(badge.isPlaying);
		b.Value = true;
		Assert.True(badge.isPlaying);
		b.Value = false;
		Assert.False(badge.isPlaying);
	}

	[Fact]
	public void M1_Cheats_OnlyTheKeyCodeOpensThePanel()
	{
		StateBool ho = Bool("ho a");
		// Cheats state is static, so it is cleared both before and after the test.
		Cheats.m_cheatsEnabled = Cheats.m_showCheatPanel = false;
		try
		{
			Game.StartAs("Alice");
			Assert.Empty(Object.FindObjectsOfType(typeof(Cheats)));
			Game.Play(delegate
			{
				new GameObject("Cheats", typeof(Cheats));
				TitleScene.Set(new GameObject("HO").AddComponent<HiddenObjectScene>(), "m_objectVars", new[] { ho });
			});
			// These keys type C H A E A T between a 1 and a backquote. That is not the sequence
			// that opens the panel, so nothing changes.
			foreach (KeyCode key in new[] { KeyCode.Alpha1, KeyCode.BackQuote, KeyCode.C, KeyCode.H, KeyCode.A, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.Alpha1 })
			{
				Game.Key(key);
			}
			Assert.False(Cheats.m_cheatsEnabled);
			Assert.False(Cheats.m_showCheatPanel);
			Assert.False(ho.Value);
			// C H E A T 1 followed by a backquote enables cheats. It sets the hidden-object
			// scene's variable, opens the panel and makes SkippableLockout active. One more
			// backquote turns the lockout off.
			foreach (KeyCode key in new[] { KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.Alpha1, KeyCode.BackQuote })
			{
				Game.Key(key);
			}
			Assert.True(Cheats.m_cheatsEnabled);
			Assert.True(ho.Value);
			Assert.True(Cheats.m_showCheatPanel);
			Assert.True(SkippableLockout.Active);
			Game.Key(KeyCode.BackQuote);
			Assert.False(SkippableLockout.Active);
		}
		finally
		{
			Cheats.m_cheatsEnabled = Cheats.m_showCheatPanel = false;
		}
	}

	[Fact]
	public void M3_OptionDebugSettings_AppliedOnlyWhenSwitchedOn()
	{
		OptionBool full = ScriptableObject.CreateInstance<OptionBool>();
		OptionSet unlock = ScriptableObject.CreateInstance<OptionSet>();
		unlock.m_setters = new[] { new OptionSetter { m_bool = full, m_value = true } };
		OptionDebugSettings debug = ScriptableObject.CreateInstance<OptionDebugSettings>();
		TitleScene.Set(debug, "m_activeSets", new[] { new ActiveOptionSet { m_set = unlock } });
		// The callback registers the debug settings before start-up. While m_useDebug is off, the
		// set is not applied and the option stays false.
		Game.StartAs("Alice", gui => EngineHost.RegisterResource("OptionDebugSettings", debug));
		Assert.False(OptionDebugSettings.UseDebugSettings);
		Assert.False(full.Value);

		TitleScene.Set(debug, "m_useDebug", true);
		// With m_useDebug switched on, a fresh Launch applies the active set, and its setter turns
		// the option on.
		Game.Launch(gui => EngineHost.RegisterResource("OptionDebugSettings", debug));
		Assert.True(full.Value);
	}

	[Fact]
	public void E5_QuestText_AnnouncesTheTaskOfTheCurrentState()
	{
		StateBool found = Bool("found map");
		TaggedText explore = Text("Explore the hall"), follow = Text("Follow the map");
		System.Collections.Generic.List<string> told = new System.Collections.Generic.List<string>();
		// Records each announced text, or null when the handler receives none.
		QuestText.QuestTextChangedHandler listen = t => told.Add(t == null ? null : t.text);
		QuestText.QuestTextChanged += listen;
		try
		{
			Game.StartAs("Alice");
			Game.Play(delegate
			{
				MetaState quests = new GameObject("Quests").AddComponent<MetaState>();
				// The first state has no conditions; the second needs the found variable. The
				// quest text is a child of this MetaState and has one text per state, in the same
				// order.
				quests.m_states = new[] { new MetaStateInfo(), new MetaStateInfo { m_conditions = new[] { new StateVariableChecker { m_bool = found } } } };
				QuestText text = new GameObject("Quest Text").AddComponent<QuestText>();
				text.transform.parent = quests.transform;
				text.m_text = new[] { new LinkedTaggedText { text = explore }, new LinkedTaggedText { text = follow } };
			});
			found.Value = true;
			// Exactly two announcements, in state order. There are no nulls or repeats before or
			// after the state change.
			Assert.Equal(new[] { "Explore the hall", "Follow the map" }, told);
		}
		finally
		{
			QuestText.QuestTextChanged -= listen;
		}
	}

	[Fact]
	public void C2_BackButton_RunsTheNodesBackHotspotWhileItIsClickable()
	{
		StateBool left = Bool("left");
		GameObject back = null, hotspot = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			back = Button("Back", new Vector3(0, -330, 0), typeof(BackButton));
			hotspot = Button("Door", new Vector3(0, 200, 0));
			hotspot.AddComponent<MetaState>().m_states = new[] { new MetaStateInfo() };
			// The hotspot has a one-state MetaState and a click launcher whose queue sets the left
			// variable. It then becomes the Node's back hotspot.
			hotspot.AddComponent<ClickLauncher>().m_queues = new[] { new LaunchInfo { actionQueue = GameScene.Queue(SetTrue(left)) } };
			GameObject.Find("Node").GetComponent<Node>().m_backHotspot = hotspot.collider;
		});
		// While the hotspot cannot be hit by raycasts, the back button fades to alpha 0 within a
		// second and a tap on it does nothing.
		hotspot.layer = Layer.IgnoreRaycast;
		EngineHost.Run(1f);
		Game.Tap(back);
		EngineHost.Run(0.5f);
		Assert.False(left.Value);
		Assert.Equal(0f, back.renderer.material.color.a);

		// Back on the Default layer, the button returns to alpha 1, and the same tap now runs the
		// hotspot's queue.
		hotspot.layer = Layer.Default;
		EngineHost.Run(1f);
		Assert.Equal(1f, back.renderer.material.color.a);
		Game.Tap(back);
		EngineHost.Run(0.5f);
		Assert.True(left.Value);
	}

	[Fact]
	public void C8_InteractIcons_HoverSideShowsItsIconLeavingFadesAndDestroysIt()
	{
		GameObject wheel = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// One prefab for each of the first five InteractionType values, named after the value.
			// Each has an "Icon" child carrying the InteractIcon.
			GameObject[] icons = new GameObject[5];
			for (int i = 0; i < icons.Length; i++)
			{
				icons[i] = EngineHost.Prefab(((InteractionType)i).ToString());
				TitleScene.Child(icons[i], "Icon", typeof(MeshRenderer), typeof(InteractIcon));
			}
			new GameObject("Tips", typeof(DontDestroyOnLoad), typeof(InteractTipManager)).GetComponent<InteractTipManager>().m_interactIconPrefabs = icons;
			GameObject follower = new GameObject("Follower", typeof(CursorFollower));
			follower.SetActive(false);
			InventoryDisplay inventory = new GameObject("Inventory").AddComponent<InventoryDisplay>();
			TitleScene.Set(inventory, "m_itemList", ScriptableObject.CreateInstance<InventoryItemList>());
			TitleScene.Set(inventory, "m_itemsParent", new GameObject("Tray").transform);
			TitleScene.Set(inventory, "m_inventoryItemCursorFollower", follower.GetComponent<CursorFollower>());
			wheel = Button("Wheel", Vector3.zero, typeof(ClickRotate));
			// The wheel is widened to 200x100. The mouse positions below sit 50 pixels either side
			// of x 512.
			wheel.transform.localScale = new Vector3(200, 100, 1);
			TitleScene.Set(wheel.GetComponent<ClickRotate>(), "m_bodyToRotate", new Transform[0]);
		});
		EngineHost.SetMouse(new Vector2(562, 384), false);
		EngineHost.Run(0.5f);
		InteractIcon right = wheel.GetComponentInChildren<InteractIcon>();
		// Unity appends "(Clone)" to the names of instantiated objects, so it is stripped before
		// comparing with the prefab name.
		Assert.Equal("MoveRight", right.transform.parent.name.Replace("(Clone)", ""));
		Assert.True(right.renderer.material.color.a > 0.3f);

		EngineHost.SetMouse(new Vector2(462, 384), false);
		EngineHost.Run(0.2f);
		// 0.2 s after the mouse moves to x 462, the MoveLeft icon has appeared and MoveRight is
		// still present but fading below 0.35 alpha. A further second later, only MoveLeft
		// remains.
		Assert.Equal(new[] { "MoveLeft", "MoveRight" }, wheel.GetComponentsInChildren<InteractIcon>().Select(i => i.transform.parent.name.Replace("(Clone)", "")).OrderBy(n => n));
		Assert.True(right.renderer.material.color.a < 0.35f);
		EngineHost.Run(1f);
		Assert.Equal(new[] { "MoveLeft" }, wheel.GetComponentsInChildren<InteractIcon>().Select(i => i.transform.parent.name.Replace("(Clone)", "")));
	}

	[Fact]
	public void C9_NodeCamera_KeepsTheDesignAspectAndCamera3DFollowsItsViewport()
	{
		Camera camera3D = null;
		Game.StartAs("Alice");
		// The screen is set to 1280x720, but the main camera is expected to keep 1024/768, about
		// 1.3333. The 3D camera covers half its viewport, so it expects 512/768, about 0.6667, not
		// half the screen (640/720, about 0.889).
		Screen.SetResolution(1280, 720, true);
		Game.Play(delegate
		{
			Camera.main.gameObject.AddComponent<NodeCamera>();
			camera3D = new GameObject("3D Camera", typeof(Camera), typeof(Camera3D)).camera;
			camera3D.rect = new Rect(0, 0, 0.5f, 1f);
		});
		Assert.Same(Camera.main, NodeCamera.Current);
		Assert.Equal(1024f / 768f, Camera.main.aspect, 4);
		Assert.Equal(512f / 768f, camera3D.aspect, 4);
	}

	[Fact]
	public void E4_PuzzleHelp_ShowsTheActivePuzzlesRulesAndHidesWithoutOne()
	{
		GameObject help = null;
		LightsOutPuzzle puzzle = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			TitleScene.Set(new GameObject("Hints").AddComponent<HintStatus>(), "m_longHintOption", ScriptableObject.CreateInstance<OptionBool>());
			new GameObject("Fanfare", typeof(CompletionFanfare));
			help = Button("Help", new Vector3(450, 330, 0), typeof(PuzzleHelp));
			GameObject board = new GameObject("Lights Out");
			board.AddComponent<MetaState>().m_states = new[] { new MetaStateInfo(), new MetaStateInfo() };
			puzzle = board.AddComponent<LightsOutPuzzle>();
			// An empty button list is enough for the puzzle to register as the active one within
			// half a second.
			puzzle.Buttons = new LightsOutButton[0];
			puzzle.m_helpPopup = Popup("Turn off every light");
		});
		EngineHost.Run(0.5f);
		Assert.Same(puzzle, PuzzleHelp.RegisteredPuzzle);
		Assert.Equal(450f, help.transform.position.x);
		// Tapping help opens the puzzle's own help popup. Once the puzzle is inactive, the button
		// moves from x 450 to x 950, 500 units to the right.
		Game.Tap(help);
		EngineHost.Run(0.5f);
		Assert.True(PopupMessageDisplay.IsOpen);
		Assert.Equal(LocalText.Get("Turn off every light"), PopupObject.GetComponent<PopupMessageDisplay>().text.Text);

		puzzle.Active = false;
		Assert.Equal(950f, help.transform.position.x);
	}

	static AnimationClip Clip(string name, float length)
	{
		AnimationClip clip = new AnimationClip { length = length };
		clip.name = name;
		return clip;
	}

	[Fact]
	public void E5_B11_TaskDisplay_QueueOpensItWithTheQuestAndWaitsUntilItCloses()
	{
		StateBool found = Bool("found map"), after = Bool("after");
		TaskDisplay task = null;
		SpriteText taskText = null;
		ActionQueue queue = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			MetaState quests = new GameObject("Quests").AddComponent<MetaState>();
			quests.m_states = new[] { new MetaStateInfo(), new MetaStateInfo { m_conditions = new[] { new StateVariableChecker { m_bool = found } } } };
			// The quest bar is built inactive and activated only after every field is wired. Its
			// first entry is empty and its second matches the state that needs the found variable.
			GameObject bar = new GameObject("Quest Bar", typeof(Animation), typeof(ParamAnimation));
			bar.SetActive(false);
			bar.transform.parent = quests.transform;
			bar.animation.clip = Clip("slide", 1f);
			GameObject text = TitleScene.Child(bar, "Text", typeof(MeshRenderer), typeof(TextMesh), typeof(Local3dText));
			text.GetComponent<TextMesh>().font = new Font();
			QuestBar questBar = bar.AddComponent<QuestBar>();
			questBar.m_text = new[] { new LinkedTaggedText(), new LinkedTaggedText { text = Text("Follow the map") } };
			TitleScene.Set(questBar, "m_questText", text.GetComponent<Local3dText>());
			TitleScene.Set(questBar, "m_hideRoot", TitleScene.Child(bar, "Hide Root").transform);
			TitleScene.Set(questBar, "m_animation", bar.animation);
			TitleScene.Set(questBar, "m_questAssignAnimation", Clip("assign", 0.5f));
			TitleScene.Set(questBar, "m_questCompleteAnimation", Clip("complete", 0.5f));
			bar.SetActive(true);

			GameObject display = new GameObject("Task", typeof(Animation));
			display.SetActive(false);
			task = display.AddComponent<TaskDisplay>();
			taskText = TitleScene.Child(display, "Text", typeof(SpriteText)).GetComponent<SpriteText>();
			// Each of the four animation fields gets a 0.5 s clip named after the field.
			foreach (string clip in new[] { "m_openAnimation", "m_openWithTextAnimation", "m_closeAnimation", "m_closeWithTextAnimation" })
			{
				TitleScene.Set(task, clip, Clip(clip, 0.5f));
			}
			TitleScene.Set(task, "TaskText", taskText);
			display.SetActive(true);
			GameObject manager = new GameObject("Menu Elements", typeof(BoxCollider));
			// The manager's collider is scaled to 1024x768.
			manager.transform.localScale = new Vector3(1024, 768, 1);
			manager.AddComponent<MenuElementManager>().Elements = new MenuElement[] { task };
			// The toggle action finds the element by the name "Task" and waits. The marker shows
			// whether the queue has gone past it.
			queue = GameScene.Queue(Act<ToggleMenuElementAction>("ElementName", "Task", "m_wait", true), SetTrue(after));
		});
		// Three seconds lets the bar reach the second state's text before the task display is
		// opened.
		found.Value = true;
		EngineHost.Run(3f);
		Assert.Equal("Follow the map", QuestBar.CurrentText.text);
		queue.StartActionQueue();
		EngineHost.Run(1f);
		// While open, the task display shows the current quest and forces the inventory tab
		// hidden. The marker stays false because the action is still waiting.
		Assert.True(task.Open);
		Assert.Equal(LocalText.Get("Follow the map"), taskText.Text);
		Assert.True(InventoryTab.ForceHide);
		Assert.False(after.Value);

		// One tap at (100, 100) closes the display. The inventory tab is released and the queue
		// finishes.
		TapScreen(new Vector2(100, 100));
		EngineHost.Run(1f);
		Assert.False(task.Open);
		Assert.False(InventoryTab.ForceHide);
		Assert.True(after.Value);
	}

	static ChallengeNode Challenge(string name, string hint, string location, StateBool done, params ChallengeNode[] prerequisites)
	{
		ChallengeNode node = ScriptableObject.CreateInstance<ChallengeNode>();
		node.name = name;
		TitleScene.Set(node, "m_hint", hint);
		TitleScene.Set(node, "m_location", location);
		TitleScene.Set(node, "m_vars", new System.Collections.Generic.List<StateBool> { done });
		TitleScene.Set(node, "m_prerequisites", new System.Collections.Generic.List<ChallengeNode>(prerequisites));
		// The node is registered under the challenge graph's resources folder with its own name.
		// Callers create nodes before Play.
		EngineHost.RegisterResource(ChallengeGraph.kResourcesFolder + "/" + name, node);
		return node;
	}

	[Fact]
	public void B11_GiveDagHintAction_GivesTheOpenChallengesHintForFree()
	{
		StateBool started = Bool("started");
		ActionQueue queue = null;
		Game.StartAs("Alice");
		// "Get Key" lies in the start scene and needs "Start", which counts as done through the
		// started variable.
		Challenge("Get Key", "Look under the rug", TitleScene.kStartScene, Bool("got key"), Challenge("Start", "Begin", "", started));
		Game.Play(delegate
		{
			GameObject hud = new GameObject("HUD");
			TitleScene.Set(hud.AddComponent<HintStatus>(), "m_longHintOption", ScriptableObject.CreateInstance<OptionBool>());
			hud.AddComponent<HintDisplay>();
			hud.AddComponent<InventoryTab>().enabled = false;
			queue = GameScene.Queue(Act<GiveDagHintAction>());
		});
		// With "Start" done, "Get Key" is the open challenge. Its hint is shown while the fullness
		// stays at 1, so giving the hint costs nothing.
		started.Value = true;
		HintStatus.Fullness = 1f;
		queue.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.Equal(LocalText.Get("Look under the rug"), HintDisplay.CurrentHint);
		Assert.Equal(1f, HintStatus.Fullness);
	}
}
