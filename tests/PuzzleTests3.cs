// The puzzle jobs G14–G20 in JOBS.md: each built in the start scene as a scene holds it, solved by taps and drags as a player does.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static PuzzleScene;

public class PuzzleTests3
{
	// The shared start scene with the completion fanfare added before what build makes.
	static void Play(System.Action build)
	{
		// The fanfare is made inside the same delegate as the puzzle and before build runs, so it
		// already exists when the puzzle objects are created. Its m_duration is set to half a
		// second.
		PuzzleScene.Play(delegate
		{
			Make<CompletionFanfare>("Fanfare").m_duration = 0.5f;
			build();
		});
	}

	// Press on from, move in steps to the world point to, hold there for holdFrames, release.
	static void Drag(GameObject from, Vector3 to, int holdFrames = 0)
	{
		// Both ends are turned into screen points because the mouse works in pixels. The press
		// starts on the object's pivot.
		Vector3 a = Camera.main.WorldToScreenPoint(from.transform.position), b = Camera.main.WorldToScreenPoint(to);
		EngineHost.SetMouse(a, true);
		EngineHost.Frame();
		// There is one step for every 20 pixels, rounded up, and never fewer than one, so a
		// zero-length drag still has a moving frame. For example, a 160 pixel drag takes 8 steps
		// and a 95 pixel drag takes ceil(4.75) = 5.
		int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(a, b) / 20));
		for (int i = 1; i <= steps + holdFrames; i++)
		{
			// The fraction is capped at 1, so the extra holdFrames frames keep the pointer on b.
			// With 5 steps and 60 hold frames, frames 6 to 65 all sit at the end point.
			Vector3 at = Vector3.Lerp(a, b, Mathf.Min(1, (float)i / steps));
			// The moving positions are rounded to whole pixels. The release below uses b exactly.
			EngineHost.SetMouse(new Vector2(Mathf.Round(at.x), Mathf.Round(at.y)), true);
			EngineHost.Frame();
		}
		EngineHost.SetMouse(b, false);
		EngineHost.Frame();
	}

	[Fact]
	public void G14_CashRegister_WrongFullCodeRunsTheFailureQueueAndResetsTheRightCodeCompletes()
	{
		StateBool failed = Bool("failed"), done = Bool("done");
		// The same lit asset is stored on both flags. The asserts below show that GetSpriteUV
		// returns null until a key press lights a flag.
		SpriteUV lit = ScriptableObject.CreateInstance<SpriteUV>();
		CashRegister till = null;
		GameObject[] keys = new GameObject[2];
		SpriteText[] chars = new SpriteText[2];
		Sprite[] flags = new Sprite[2];
		Play(delegate
		{
			for (int i = 0; i < 2; i++)
			{
				flags[i] = Part("Flag" + i, -50 + 100 * i, 200, null, typeof(Sprite)).GetComponent<Sprite>();
				flags[i].m_spriteUV = lit;
				chars[i] = Make<SpriteText>("Char" + i);
			}
			ActionQueue failure = Sets(failed);
			AudioClip buzz = new AudioClip();
			buzz.length = 0.5f;
			// The failure queue keeps the action that sets failed and appends a 0.5 s buzz with
			// m_wait set, so the failure lasts past the tap that starts it.
			failure.m_actions = new ActionQueueElement[] { failure.m_actions[0], Make<PlaySoundAction>("Buzz", "m_soundClip", buzz, "m_wait", true) };
			// The code is "21", and the keys below enter "1" and "2". Each char display and flag
			// matches one code position.
			till = Make<CashRegister>("Till", "m_code", "21", "m_onFailure", failure, "m_chars", chars, "m_flags", flags, "m_actionQueueOnCompleted", Sets(done));
			for (int i = 0; i < 2; i++)
			{
				keys[i] = Part("Key" + (i + 1), -50 + 100 * i, 0, null, typeof(Sprite), typeof(CashRegisterButton));
				Set(keys[i].GetComponent<CashRegisterButton>(), "m_register", till, "m_char", (i + 1).ToString());
			}
		});
		Assert.True(till.Active);
		Assert.All(flags, f => Assert.Null(f.GetSpriteUV()));
		// The first key enters "1". Only the first char shows it, and only the first flag lights.
		Tap(keys[0]);
		Assert.Equal(new[] { "1", "" }, chars.Select(c => c.Text));
		Assert.Equal(new[] { lit, null }, flags.Select(f => f.GetSpriteUV()));
		// The input "12" is full length but not "21", so the failure queue runs. The 1 s given
		// here lets the buzz finish, and the test expects the entered code and chars to be empty
		// afterwards.
		Tap(keys[1], 1f);
		Assert.True(failed.Value);
		Assert.Equal("", till.CurrentCode);
		Assert.All(chars, c => Assert.Equal("", c.Text));
		// A key pressed while the failure plays starts no second failure.
		Tap(keys[1], 0f);
		Tap(keys[1], 0.2f);
		// The two taps on keys[1] enter "22", a full wrong code, which starts a second failure.
		// This tap comes 0.2 s into that failure's 0.5 s buzz. Only two failure log lines and an
		// empty code afterwards show the press neither started a third failure nor was kept as
		// input.
		Tap(keys[0], 1f);
		Assert.Equal(2, EngineHost.LogLines.Count(l => l.Contains("On failed Processor")));
		Assert.Equal("", till.CurrentCode);
		// The input "2" then "1" matches the code. The chars read "2", "1", and the register stops
		// being active.
		Tap(keys[1]);
		Tap(keys[0], 1f);
		Assert.Equal(new[] { "2", "1" }, chars.Select(c => c.Text));
		Assert.True(done.Value);
		Assert.False(till.Active);
	}

	[Fact]
	public void G15_ColourMaze_RedYellowBluePathOfNeighboursReachesTheGoalLitTileTruncates()
	{
		StateBool done = Bool("done");
		ColourMazePuzzle maze = null;
		Play(delegate
		{
			// The board is one row of four columns whose goal is column 3. Columns are placed by
			// HorizontalOffset from FirstTile.
			maze = Make<ColourMazePuzzle>("Maze", "GoalColumn", 3, "HorizontalOffset", 100f, "m_actionQueueOnCompleted", Sets(done));
			Meta(maze.gameObject, done);
			maze.FirstTile = new GameObject("Corner").transform;
			maze.FirstTile.position = new Vector3(-150, 0, 0);
			maze.SelectedEmitter = Make<ParticleEmitter>("Selected");
			maze.Board = new[] { new IntArray { Values = new[] { 2, 0, 1, 2 } } };
			// One prefab is made per colour index 0 to 2. The collider takes taps, and the
			// emitter's emit flag is what the test reads as lit. It starts off so only tiles the
			// puzzle lights report true.
			maze.ColourMazeTilePrefabs = Enumerable.Range(0, 3).Select(colour =>
			{
				GameObject prefab = EngineHost.Prefab("Tile" + colour, typeof(BoxCollider), typeof(ParticleEmitter), typeof(ColourMazeTile));
				prefab.transform.localScale = new Vector3(50, 50, 1);
				ColourMazeTile tile = prefab.GetComponent<ColourMazeTile>();
				tile.TileColour = (ColourMazeTile.ColourMazeTileColour)colour;
				tile.LitEmitter = prefab.GetComponent<ParticleEmitter>();
				tile.LitEmitter.emit = false;
				return tile;
			}).ToArray();
		});
		// Sorting by Column makes tiles[i] the tile in column i.
		ColourMazeTile[] tiles = maze.GetComponentsInChildren<ColourMazeTile>().OrderBy(t => t.Column).ToArray();
		Func<bool[]> lit = () => tiles.Select(t => t.LitEmitter.emit).ToArray();
		Assert.Equal(new[] { true, false, false, false }, lit());
		// From the lit column 0, the taps on columns 2 and 3 are not on the path's next neighbour.
		// Only the taps on column 1 and then column 2 are accepted, which leaves columns 0 to 2
		// lit.
		Tap(tiles[2].gameObject);
		Tap(tiles[1].gameObject);
		Tap(tiles[3].gameObject);
		Tap(tiles[2].gameObject);
		Assert.Equal(new[] { true, true, true, false }, lit());
		Assert.Equal(tiles[2].transform.position.x, maze.SelectedEmitter.transform.position.x);
		// Tapping column 1, a tile already on the path, cuts the path back to it. Column 2 goes
		// dark, and NextColour returns to 1, the colour the board gives column 2.
		Tap(tiles[1].gameObject);
		Assert.Equal(new[] { true, true, false, false }, lit());
		Assert.Equal(1, maze.NextColour);
		Tap(tiles[2].gameObject);
		Assert.False(done.Value);
		// Column 2 has colour 1 and column 3 has colour 2, so the path reaches GoalColumn 3. The 1
		// s wait covers the completion.
		Tap(tiles[3].gameObject, 1f);
		Assert.True(done.Value);
		Assert.False(maze.Active);
	}

	[Fact]
	public void G16_Clock_HandsDraggedToTheGoalTimeWinOnlyAfterTheGoalDelayWithoutInput()
	{
		StateBool complete = Bool("clock set"), done = Bool("done");
		ClockPuzzle clock = null;
		// A fixed seed makes any random choice at startup repeat between runs. The test still
		// reads the starting time instead of assuming it.
		UnityEngine.Random.seed = 16;
		Play(delegate
		{
			clock = Part("Clock", 0, 0, null, typeof(ClockPuzzle)).GetComponent<ClockPuzzle>();
			Set(clock, "GoalHour", -1, "MinutesPerPixel", 1f, "GoalDelay", 1f, "CompleteVar", complete, "m_actionQueueOnCompleted", Sets(done));
			clock.HourHand = new GameObject("Hour").transform;
			clock.MinuteHand = new GameObject("Minute").transform;
			Meta(clock.gameObject, complete);
		});
		// This turns the hour hand's angle into minutes on a 12-hour dial. The hand turns 0.5
		// degrees per minute with z counting the other way, so minutes = (720 - 2z) mod 720. For
		// example, z = 270 gives 720 - 540 = 180, which is 3:00.
		Func<int> time = () => (720 - Mathf.RoundToInt(clock.HourHand.eulerAngles.z * 2)) % 720;
		int before = time();
		// At 1/32 minute per pixel, a 160 pixel drag moves the time 160 / 32 = 5 minutes.
		clock.MinutesPerPixel = 1f / 32;
		Drag(clock.gameObject, new Vector3(160, 0, 0));
		Assert.Equal((before + 5) % 720, time());
		clock.MinutesPerPixel = 1f;
		// The goal is 95 minutes ahead, which the 95 pixel drag at 1 minute per pixel reaches. A
		// goal of 215, for example, gives GoalHour 3 and GoalMinute 35.
		int goal = (time() + 95) % 720;
		clock.GoalHour = goal / 60;
		clock.GoalMinute = goal % 60;
		Drag(clock.gameObject, new Vector3(95, 0, 0), 60);
		Assert.Equal(goal, time());
		// The minute hand turns 6 degrees per minute the same way as the hour hand, so 35 minutes
		// gives 360 - 210 = 150. The assert compares to one decimal place.
		Assert.Equal((360 - 6 * clock.GoalMinute) % 360, clock.MinuteHand.eulerAngles.z, 1);
		Assert.False(complete.Value);
		// Dragging 10 minutes off the goal and waiting 2 s must not complete the puzzle.
		Drag(clock.gameObject, new Vector3(10, 0, 0));
		EngineHost.Run(2f);
		Assert.False(complete.Value);
		// Back on the goal, 0.5 s is still under the 1 s GoalDelay. After a further 1.5 s the
		// delay has passed and completion fires.
		Drag(clock.gameObject, new Vector3(-10, 0, 0));
		EngineHost.Run(0.5f);
		Assert.False(complete.Value);
		EngineHost.Run(1.5f);
		Assert.True(complete.Value);
		Assert.True(done.Value);
		Assert.False(clock.Active);
	}

	[Fact]
	public void G17_WedgeSwap_SwapsAutoSelectTheOppositeWedgeUntilGemsMatchTheGoal()
	{
		StateBool zoomed = Bool("zoomed"), activated = Bool("activated"), done = Bool("done");
		SpriteUV glow = ScriptableObject.CreateInstance<SpriteUV>();
		WedgeSwapPuzzle wheel = null;
		WedgeSwapWedge[] wedges = new WedgeSwapWedge[4];
		Play(delegate
		{
			AnimationCurve linear = AnimationCurve.Linear(0, 0, 1, 1);
			wheel = Make<WedgeSwapPuzzle>("Wheel", "m_activationActionQueue", Sets(activated), "m_goalGemTypes", new[] { 1, 0, 3, 2 }, "m_swapTime", 0.3f,
				"m_radius", 150f, "m_swapCurve", linear, "m_rotationCurve", linear, "m_scaleCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)),
				"m_startSwaps", new[] { 0 }, "m_actionQueueOnCompleted", Sets(done));
			Meta(wheel.gameObject, done, zoomed);
			for (int i = 0; i < 4; i++)
			{
				GameObject highlight = new GameObject("Glow" + i, typeof(Sprite), typeof(WedgeSwapHighlight));
				highlight.GetComponent<Sprite>().m_spriteUV = glow;
				// The four wedges sit on a 150 radius circle at quarter turns: wedge 0 at (150,0),
				// wedge 1 at (0,150), and so on. Each wedge's gem type equals its index.
				wedges[i] = Part("Wedge" + i, 150 * Mathf.Cos(i * Mathf.PI / 2), 150 * Mathf.Sin(i * Mathf.PI / 2), null, typeof(WedgeSwapWedge)).GetComponent<WedgeSwapWedge>();
				highlight.transform.parent = wedges[i].transform;
				Set(wedges[i], "m_highlight", highlight.GetComponent<WedgeSwapHighlight>(), "m_gemType", i);
			}
			Set(wheel, "m_wedges", wedges);
		});
		Assert.False(wheel.Active);
		// The wheel stays inactive until zoomed is set. The activation queue then sets activated.
		zoomed.Value = true;
		EngineHost.Run(0.5f);
		Assert.True(activated.Value);
		Assert.True(wheel.Active);
		Tap(wedges[0].gameObject);
		Assert.Same(glow, wedges[0].Highlight.GetComponent<Sprite>().GetSpriteUV());
		// Swapping the selected wedge 0 with wedge 1 gives positions [1,0,2,3], and wedge 0 now
		// stands where wedge 1 began. The selection moves to wedge 3, which is at position 3,
		// across the wheel from position 1.
		Tap(wedges[1].gameObject, 1f);
		Assert.Equal(new[] { 1, 0, 2, 3 }, wedges.Select(w => w.Position));
		Assert.True(Vector3.Distance(new Vector3(0, 150, 0), wedges[0].transform.position) < 1f);
		Assert.Same(wedges[3], wheel.SelectedWedge);
		Assert.Same(glow, wedges[3].Highlight.GetComponent<Sprite>().GetSpriteUV());
		Assert.False(done.Value);
		// Tapping wedge 2 swaps it with the selected wedge 3, giving positions [1,0,3,2], which
		// equal m_goalGemTypes.
		Tap(wedges[2].gameObject, 2f);
		Assert.Equal(new[] { 1, 0, 3, 2 }, wedges.Select(w => w.Position));
		Assert.True(done.Value);
		Assert.False(wheel.Active);
	}

	[Fact]
	public void G18_WireConnect_PlugsDraggedIntoSocketsLightTheirGroupsAllOnTargetCompletes()
	{
		StateBool powered = Bool("powered"), done = Bool("done");
		StateString connected = ScriptableObject.CreateInstance<StateString>();
		WireConnectPuzzle board = null;
		WireConnectPlug[] plugs = new WireConnectPlug[2];
		WireConnectSocket[] sockets = new WireConnectSocket[3];
		MeshRenderer[] lights = new MeshRenderer[2];
		Play(delegate
		{
			for (int i = 0; i < 3; i++)
			{
				// Three sockets stand at x = -100, 0 and 100. Each plug targets the socket with
				// its own index, so socket 2 is no plug's target.
				sockets[i] = Make<WireConnectSocket>("Socket" + i);
				sockets[i].transform.position = new Vector3(-100 + 100 * i, 100, 0);
			}
			for (int i = 0; i < 2; i++)
			{
				plugs[i] = Part("Plug" + i, -50 + 100 * i, -150, null, typeof(Draggable), typeof(WireConnectPlug)).GetComponent<WireConnectPlug>();
				plugs[i].m_targetSockets = new[] { sockets[i] };
				plugs[i].m_jack = Make<Sprite>("Jack" + i);
				plugs[i].m_swingAmplitude = 0;
				lights[i] = Make<MeshRenderer>("Light" + i);
			}
			board = Make<WireConnectPuzzle>("Board", "m_plugs", plugs, "m_sockets", sockets, "m_connectedPlugVar", connected, "m_requirementsVars", new[] { powered },
				"m_sparkParticles", Make<ParticleEmitter>("Sparks"), "m_placementSounds", new AudioClip[0], "m_placementFailSounds", new AudioClip[0],
				"m_disconnectSounds", new AudioClip[0], "m_lightOnSounds", new AudioClip[0], "m_actionQueueOnCompleted", Sets(done));
			board.m_lights = Enumerable.Range(0, 2).Select(i => new WireConnectLight { plugs = new[] { plugs[i] }, renderer = lights[i] }).ToArray();
		});
		Assert.False(board.Active);
		powered.Value = true;
		EngineHost.Run(0.5f);
		Assert.True(board.Active);
		// The board is disabled for a frame and enabled again. The test then checks that it is
		// active again.
		board.gameObject.SetActive(false);
		EngineHost.Frame();
		board.gameObject.SetActive(true);
		EngineHost.Run(0.5f);
		Assert.True(board.Active);
		// Dropping plug 0 five units off socket 1 snaps it onto that socket's exact position. The
		// string has one character per plug, "b" for socket 1 and a space for the unplugged plug.
		// Light 0 stays off because the socket is wrong.
		Drag(plugs[0].gameObject, sockets[1].transform.position + new Vector3(5, 5, 0));
		Assert.Equal("b ", connected.Value);
		Assert.Equal(sockets[1].transform.position, plugs[0].transform.position);
		Assert.False(lights[0].enabled);
		Drag(plugs[0].gameObject, sockets[0].transform.position);
		Assert.Equal("a ", connected.Value);
		Assert.Equal(new[] { true, false }, lights.Select(l => l.enabled));
		// With both plugs on their targets the string reads "ab", both lights turn on, and the
		// SkippableLockout is no longer active after the 1 s run.
		Drag(plugs[1].gameObject, sockets[1].transform.position);
		EngineHost.Run(1f);
		Assert.Equal("ab", connected.Value);
		Assert.All(lights, l => Assert.True(l.enabled));
		Assert.True(done.Value);
		Assert.False(SkippableLockout.Active);
	}

	/// <summary>
	/// This makes a slot at (x, y) holding gear, or no gear, with no neighbours. Link fills in the
	/// neighbours afterwards.
	/// </summary>
	static GearPlacementSlot Slot(string name, float x, float y, GearPlacementGear gear = null)
	{
		GearPlacementSlot slot = Make<GearPlacementSlot>(name, "Gear", gear, "Others", new GearPlacementSlotDistance[0]);
		slot.transform.position = new Vector3(x, y, 0);
		return slot;
	}

	static void Link(GearPlacementSlot slot, params object[] othersAndDistances)
	{
		// The arguments are read as slot, distance pairs, so Link(s, a, 100, b, 100) makes two
		// entries. A trailing odd argument is dropped by the integer division. Each distance must
		// be a boxed int, or the cast throws.
		slot.Others = Enumerable.Range(0, othersAndDistances.Length / 2).Select(i => new GearPlacementSlotDistance
			{ Slot = (GearPlacementSlot)othersAndDistances[2 * i], Distance = (int)othersAndDistances[2 * i + 1] }).ToArray();
	}

	[Fact]
	public void G19_GearPlacement_ItemGearDraggedIntoTheSlotThatMeshesLetsTheWrenchWalkTheGoalGearToTheEnd()
	{
		StateBool placed = Bool("gear placed"), held = Bool("got gear"), done = Bool("done");
		StateInt position = ScriptableObject.CreateInstance<StateInt>();
		InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
		item.m_name = "Gear";
		item.m_enablers = new[] { held };
		item.m_disablers = new[] { placed };
		held.Value = true;
		GearPlacementPuzzle wrench = null;
		GearPlacementGear drive = null, gear = null;
		GearPlacementGoalGear goal = null;
		GearPlacementSlot[] open = new GearPlacementSlot[2], track = new GearPlacementSlot[3];
		// This clears the static m_sInstance field so a value left by an earlier test in the same
		// process does not carry into this scene.
		typeof(GearPlacementPuzzle).GetField("m_sInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		Play(delegate
		{
			Tray(item);
			drive = Make<GearPlacementGear>("Drive", "Radius", 50);
			GearPlacementSlot start = drive.Slot = Slot("Start", -300, 0, drive);
			open[0] = Slot("Near", -200, 0);
			open[1] = Slot("Far", -200, 200);
			for (int i = 0; i < 3; i++)
			{
				track[i] = Slot("Track" + i, -100, -100 + 100 * i);
			}
			goal = Make<GearPlacementGoalGear>("Goal", "Radius", 50, "Positions", track, "CurrentPosition", position);
			gear = Part("Gear", 0, -250, null, typeof(Draggable), typeof(GearPlacementGear)).GetComponent<GearPlacementGear>();
			Set(gear, "Radius", 50, "PlacedVar", placed);
			Link(start, open[0], 100, open[1], 100);
			// Near links Start to every track slot, while Far links only back to Start. A gear on
			// Far therefore turns nothing on the track.
			Link(open[0], start, 100, track[0], 100, track[1], 100, track[2], 100);
			Link(open[1], start, 100);
			GameObject board = Part("Board", 0, 0, null, typeof(ItemCatcher));
			board.transform.localScale = new Vector3(800, 600, 1);
			board.transform.position = new Vector3(0, 0, 10);
			wrench = Part("Wrench", -300, 250, null, typeof(GearPlacementPuzzle)).GetComponent<GearPlacementPuzzle>();
			Set(wrench, "MoveAmount", 100f, "MoveTime", 0.2f, "ClampTime", 0.1f, "PlacementDistance", 60f, "StartSlot", start, "GoalSlot", track[2],
				"OpenSlots", open, "FixedSlots", new[] { start }, "TurnSounds", new AudioClip[0], "RattleSounds", new AudioClip[0], "PullSounds", new AudioClip[0],
				"PlacementSounds", new AudioClip[0], "PlacedVar", placed, "NutSprite", Make<Sprite>("Nut"), "RequiredItems", new[] { item },
				"PlacedActionQueues", new[] { Sets(placed) }, "Catcher", board.GetComponent<ItemCatcher>(), "PullWrenchAnim", Make<Animation>("Pull"),
				"LeftArrow", Make<Sprite>("Left"), "RightArrow", Make<Sprite>("Right"), "GoalGear", goal, "m_actionQueueOnCompleted", Sets(done));
			Meta(wrench.gameObject, done);
		});
		Assert.True(wrench.Active);
		// With no gear placed, a wrench tap leaves the drive gear unturned.
		Tap(wrench.gameObject, 1f);
		Assert.Equal(0f, drive.transform.localEulerAngles.z);
		Tap(GameObject.FindObjectsOfType(typeof(InventoryDisplayItem)).Cast<InventoryDisplayItem>().Single(s => s.Item == item).gameObject);
		Assert.Same(item, InventoryDisplay.CurrentlySelectedItem);
		// This press and release lands about 28 units from Far, inside the 60 PlacementDistance,
		// while the item is selected. The gear goes onto Far, placed is set, and the item's
		// quantity drops to 0.
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(open[1].transform.position + new Vector3(20, -20, 0)), true);
		EngineHost.Frame();
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(open[1].transform.position + new Vector3(20, -20, 0)), false);
		EngineHost.Run(0.5f);
		Assert.True(placed.Value);
		Assert.Equal(0, item.Quantity);
		Assert.Same(gear, open[1].Gear);
		Assert.Equal(open[1].transform.position, gear.transform.position);
		// The drive now turns, but Far has no link to the track, so the goal gear stays at
		// position 0.
		Tap(wrench.gameObject, 1f);
		Assert.NotEqual(0f, drive.transform.localEulerAngles.z);
		Assert.Equal(0, position.Value);
		// Dropping the gear 30 units off Near snaps it onto Near and empties Far.
		Drag(gear.gameObject, open[0].transform.position + new Vector3(30, 0, 0));
		Assert.Null(open[1].Gear);
		Assert.Same(gear, open[0].Gear);
		Assert.Equal(open[0].transform.position, gear.transform.position);
		// Through Near, each turn moves the goal gear one track slot. The second turn reaches
		// track[2], the GoalSlot.
		Tap(wrench.gameObject, 1f);
		Assert.Equal(1, position.Value);
		Assert.Equal(track[1].transform.position, goal.transform.position);
		Assert.False(done.Value);
		Tap(wrench.gameObject, 2f);
		Assert.Equal(2, position.Value);
		Assert.True(done.Value);
		Assert.False(wrench.Active);
	}

	[Fact]
	public void G20_FourQuad_KeyCyclesPiecesAroundItsRingUntilEverySlotHoldsItsGoalType()
	{
		StateBool done = Bool("done");
		FourQuadPuzzle quad = null;
		FourQuadSlot[] slots = new FourQuadSlot[3];
		FourQuadPiece[] pieces = new FourQuadPiece[3];
		GameObject key = null;
		Play(delegate
		{
			quad = Make<FourQuadPuzzle>("Quad", "MoveTime", 0.3f, "m_actionQueueOnCompleted", Sets(done));
			Meta(quad.gameObject, done);
			// The start types are Circle, Square, Circle. The goal is Square, Circle, Circle.
			FourQuadPieceType[] start = { FourQuadPieceType.Circle, FourQuadPieceType.Square, FourQuadPieceType.Circle };
			FourQuadPieceType[] goal = { FourQuadPieceType.Square, FourQuadPieceType.Circle, FourQuadPieceType.Circle };
			for (int i = 0; i < 3; i++)
			{
				slots[i] = Make<FourQuadSlot>("Slot" + i, "GoalType", goal[i]);
				slots[i].transform.position = new Vector3(-100 + 100 * i, 100, 0);
				pieces[i] = Make<FourQuadPiece>("Piece" + i, "Type", start[i]);
				pieces[i].transform.position = slots[i].transform.position;
				slots[i].CurrentPiece = pieces[i];
			}
			quad.Slots = slots;
			key = Part("Key", 0, -100, null, typeof(Animation), typeof(FourQuadKey));
			key.GetComponent<FourQuadKey>().Slots = slots;
		});
		Assert.True(quad.Active);
		Game.Tap(key);
		// Only this tap is followed by a 1 s wait. After the two taps the ring has moved one step,
		// each piece going from slot i to slot i+1 mod 3. That gives types Circle, Circle, Square,
		// which is not yet the goal.
		Tap(key, 1f);
		Assert.Equal(new[] { pieces[2], pieces[0], pieces[1] }, slots.Select(s => s.CurrentPiece));
		Assert.Equal(slots[0].transform.position, pieces[2].transform.position);
		Assert.False(done.Value);
		// A second step puts pieces 1, 2 and 0 in slots 0 to 2. That gives Square, Circle, Circle,
		// matching every GoalType.
		Tap(key, 2f);
		Assert.Equal(new[] { pieces[1], pieces[2], pieces[0] }, slots.Select(s => s.CurrentPiece));
		Assert.True(done.Value);
		Assert.False(quad.Active);
	}
}
