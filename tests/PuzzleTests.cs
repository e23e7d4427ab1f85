// The puzzle jobs E3 and G1–G13 in JOBS.md: each puzzle built in the start scene as a level holds it, solved by taps, drags and items as a
// player does, completing through its completion queue.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static PuzzleScene;

/// <summary>
/// Each fact builds one puzzle through PuzzleScene.Play, solves it with taps, drags or items, and
/// ends in AssertCompleted. That check relies on the completion queue from OnCompleted having run.
/// </summary>
public class PuzzleTests
{

	// The puzzle's completion queue; the returned bool turns true when it runs.
	static StateBool OnCompleted(PuzzleBase puzzle)
	{
		// The variable is named after the puzzle and set only by the completion queue, so it turns
		// true only if the puzzle runs that queue.
		StateBool done = Var<StateBool>(puzzle.name + " done");
		puzzle.m_actionQueueOnCompleted = Sets(done);
		return done;
	}

	// A clickable object at (x, y), a 50-unit square, under parent.
	static T Piece<T>(string name, float x, float y, GameObject parent, params Type[] more) where T : Component
	{
		// The BoxCollider, scaled to 50 by 50, is what taps hit. The parent is assigned after the
		// position, and since Unity keeps the world position when Transform.parent changes, the
		// piece stays at (x, y).
		GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(BoxCollider));
		foreach (Type type in more)
		{
			go.AddComponent(type);
		}
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(50, 50, 1);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		// If a type in more already gave the object a T, that component is returned instead of a
		// second one being added.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// One second lets the completion queue run. By then done must be true, Active must equal
	/// staysActive (false unless given) and SkippableLockout must be released.
	/// </summary>
	static void AssertCompleted(PuzzleBase puzzle, StateBool done, bool staysActive = false)
	{
		EngineHost.Run(1f);
		Assert.True(done.Value);
		Assert.Equal(staysActive, puzzle.Active);
		Assert.False(SkippableLockout.Active);
	}

	[Fact]
	public void E3_FullHintMeter_SkipsTheActivePuzzle()
	{
		LightsOutPuzzle puzzle = null;
		LightsOutButton[] buttons = null;
		StateBool done = null;
		Play(delegate
		{
			GameObject board = new GameObject("Lights");
			puzzle = board.AddComponent<LightsOutPuzzle>();
			Meta(board, done = OnCompleted(puzzle));
			// Skipping becomes possible after 5 s.
			puzzle.m_secondsToSkip = 5f;
			// Neither button is connected, so each tap lights only itself.
			buttons = new[] { Piece<LightsOutButton>("A", -100, 0, board, typeof(Sprite)), Piece<LightsOutButton>("B", 100, 0, board, typeof(Sprite)) };
			buttons[0].ConnectedButtons = buttons[1].ConnectedButtons = new LightsOutButton[0];
			puzzle.Buttons = buttons;
		});
		// One second in, the puzzle is the hint user and the mode is CANTSKIP, so pressing the
		// button changes nothing.
		EngineHost.Run(1f);
		Assert.Same(puzzle, HintStatus.RegisteredHintUser);
		Assert.Equal(HintMode.CANTSKIP, HintStatus.DetectCurrentMode());
		HintStatus.PressedHintButton();
		EngineHost.Run(1f);
		Assert.False(done.Value);
		Assert.False(buttons[0].On);

		// About 5.5 s after the build, past the 5 s, the meter reads full and the mode is SKIP.
		EngineHost.Run(3.5f);
		Assert.Equal(1f, HintStatus.Fullness);
		Assert.Equal(HintMode.SKIP, HintStatus.DetectCurrentMode());
		// The skip lights every button at once and holds SkippableLockout while the puzzle
		// completes; afterwards the puzzle no longer holds the hint-user slot.
		HintStatus.PressedHintButton();
		Assert.True(buttons.All(b => b.On));
		Assert.True(SkippableLockout.Active);
		AssertCompleted(puzzle, done);
		Assert.Null(HintStatus.RegisteredHintUser as MonoBehaviour);
	}

	[Fact]
	public void G1_LightsOut_TogglesNeighboursAndCompletesWhenAllLit()
	{
		LightsOutPuzzle puzzle = null;
		LightsOutButton[] buttons = null;
		StateBool done = null;
		Play(delegate
		{
			GameObject board = new GameObject("Lights");
			puzzle = board.AddComponent<LightsOutPuzzle>();
			Meta(board, done = OnCompleted(puzzle));
			// Three buttons in a row, chained 0–1–2. Taps on 0, 1 and 0 trace as [on, on, off],
			// then [off, off, on], then all on, which completes the puzzle.
			buttons = Enumerable.Range(0, 3).Select(i => Piece<LightsOutButton>("B" + i, -100 + 100 * i, 0, board, typeof(Sprite))).ToArray();
			buttons[0].ConnectedButtons = new[] { buttons[1] };
			buttons[1].ConnectedButtons = new[] { buttons[0], buttons[2] };
			buttons[2].ConnectedButtons = new[] { buttons[1] };
			puzzle.Buttons = buttons;
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		Game.Tap(buttons[0].gameObject);
		Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.On));
		Game.Tap(buttons[1].gameObject);
		Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.On));
		Game.Tap(buttons[0].gameObject);
		Assert.True(buttons.All(b => b.On));
		AssertCompleted(puzzle, done);
	}

	[Fact]
	public void G3_Obelisks_QuarterTurnsUntilAllRingsFaceTheGoal()
	{
		ObeliskPuzzle puzzle = null;
		ObeliskRing[] rings = null;
		StateBool done = null;
		Play(delegate
		{
			GameObject obelisk = new GameObject("Obelisk", typeof(Animation));
			obelisk.animation.playAutomatically = false;
			// Ziggurat is the clip the solved obelisk is expected to play; playAutomatically is
			// off, so it is not already playing at the start.
			obelisk.animation.clip = new AnimationClip { name = "Ziggurat", length = 2f };
			puzzle = obelisk.AddComponent<ObeliskPuzzle>();
			rings = new[] { Piece<ObeliskRing>("Top", 0, 100, obelisk), Piece<ObeliskRing>("Bottom", 0, -100, obelisk) };
			foreach (ObeliskRing ring in rings)
			{
				ring.MoveTime = 0.2f;
			}
			puzzle.Rings = rings;
			puzzle.GoalPosition = 1;
			done = OnCompleted(puzzle);
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		// If both rings happen to start at goal position 1, one tap moves the top ring off, so the
		// solution still has to come from taps.
		if (rings.All(r => r.Position == 1))
		{
			Game.Tap(rings[0].gameObject);
			EngineHost.Run(0.5f);
		}
		foreach (ObeliskRing ring in rings)
		{
			// Each tap gets 0.3 s, longer than the 0.2 s MoveTime, before Position is read again.
			while (ring.Position != 1)
			{
				Game.Tap(ring.gameObject);
				EngineHost.Run(0.3f);
			}
		}
		// A ring at position 1 is expected to face along +x.
		Assert.All(rings, r => Assert.True(Vector3.Distance(Vector3.right, r.transform.forward) < 0.01f));
		Assert.True(puzzle.animation.IsPlaying("Ziggurat"));
		AssertCompleted(puzzle, done);
	}

	[Fact]
	public void G2_MoonPhase_PiecesShiftAndTurnUntilEachSitsOnItsOuterSlot()
	{
		MoonPhasePuzzle puzzle = null;
		MoonPhasePiece[] pieces = null;
		StateBool done = null;
		StateString state = Var<StateString>("moon");
		// Four characters of state, read back after each step.
		state.Value = "3010";
		Play(delegate
		{
			puzzle = Piece<MoonPhasePuzzle>("Moon", 0, 0, null);
			puzzle.transform.localScale = new Vector3(40, 40, 1);
			Meta(puzzle.gameObject, done = OnCompleted(puzzle));
			puzzle.Slots = 4;
			puzzle.InternalRadius = 100;
			puzzle.ExternalRadius = 200;
			puzzle.TurnTime = puzzle.ShiftTime = puzzle.FailedTime = 0.2f;
			puzzle.StateVar = state;
			// Both pieces start at the origin; the second has ID 1 and sits at z -5, which the
			// asserts check is kept.
			pieces = new[] { Piece<MoonPhasePiece>("Crescent", 0, 0, null), Piece<MoonPhasePiece>("Full", 0, 0, null) };
			pieces[1].ID = 1;
			pieces[1].transform.position = new Vector3(0, 0, -5);
			puzzle.Pieces = pieces;
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		// From the asserts, piece 0's first two characters follow its place: "30" at (0, -200),
		// "01" near (100, 0) and "00" near (200, 0). Distances 200 and 100 are ExternalRadius and
		// InternalRadius. Tapping the piece changes the second character, tapping the board the
		// first.
		Near(new Vector3(0, -200, 0), pieces[0]);
		Assert.Equal(-5f, pieces[1].transform.position.z);
		Tap(pieces[0]);
		Assert.Equal("3110", state.Value);
		Tap(puzzle);
		Assert.Equal("0110", state.Value);
		Near(new Vector3(100, 0, 0), pieces[0]);
		Tap(pieces[0]);
		Assert.Equal("0010", state.Value);
		Near(new Vector3(200, 0, 0), pieces[0]);
		AssertCompleted(puzzle, done);
	}

	// Slides end one frame short of their goal.
	static void Near(Vector3 expected, Component piece)
	{
		// 15 units of slack cover the last frame of a slide; the message names the piece and where
		// it stopped.
		Assert.True(Vector3.Distance(expected, piece.transform.position) < 15f, piece.name + " at " + piece.transform.position);
	}

	[Fact]
	public void G4_Piano_WrongKeyRestartsTheTuneAndTheWholeTuneCompletes()
	{
		PianoPuzzle puzzle = null;
		PianoKey[] keys = null;
		StateBool done = null, open = Var<StateBool>("lid open");
		Play(delegate
		{
			puzzle = new GameObject("Piano").AddComponent<PianoPuzzle>();
			done = OnCompleted(puzzle);
			keys = Enumerable.Range(0, 3).Select(i => Piece<PianoKey>("Key" + i, -100 + 100 * i, 0, puzzle.gameObject, typeof(Sprite))).ToArray();
			puzzle.GoalSequence = new[] { keys[0], keys[2], keys[1] };
			// The piano is active only while open is true.
			puzzle.ActiveVars = new[] { open };
		});
		EngineHost.Run(0.5f);
		Assert.False(puzzle.Active);
		open.Value = true;
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		// The goal order is keys 0, 2, 1. Traced: 0 right, 1 wrong, 2 wrong, 1 wrong, 0 right, 2
		// right. None of these completes the tune, and each tap gets a second to settle.
		foreach (int key in new[] { 0, 1, 2, 1, 0, 2 })
		{
			Tap(keys[key], 1f);
			Assert.False(done.Value);
		}
		// The final key 1 completes the tune, and the piano is expected to stay active afterwards.
		Tap(keys[1]);
		AssertCompleted(puzzle, done, true);
	}

	[Fact]
	public void G5_RuneSequence_RunesReadInWordOrderSetTheCompleteVar()
	{
		RuneSequencePuzzle puzzle = null;
		RuneSequenceRune[] runes = null;
		StateBool done = null, complete = Var<StateBool>("runes read"), lit = Var<StateBool>("runes lit");
		Play(delegate
		{
			puzzle = new GameObject("Runes").AddComponent<RuneSequencePuzzle>();
			done = OnCompleted(puzzle);
			runes = Enumerable.Range(0, 2).Select(i => Piece<RuneSequenceRune>("Rune" + i, -100 + 200 * i, 0, puzzle.gameObject)).ToArray();
			puzzle.Sequence = new[] { runes[1], runes[0] };
			puzzle.CorrectPrefab = new GameObject("Yes");
			puzzle.IncorrectPrefab = new GameObject("No");
			puzzle.ActiveVars = new[] { lit };
			puzzle.CompleteVar = complete;
			puzzle.CorrectDelay = puzzle.IncorrectDelay = 0.2f;
		});
		EngineHost.Run(0.5f);
		// Tapped while lit is false, rune 1 must not count. If it did, the rune 0 tap below would
		// finish the sequence instead of showing "No".
		Tap(runes[1]);
		lit.Value = true;
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		Tap(runes[0]);
		// A wrong first rune clones IncorrectPrefab once.
		Assert.Single(GameObject.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == "No(Clone)"));
		// Rune 1 then rune 0 is the sequence. CompleteVar turns true with the second tap, and
		// CorrectPrefab has been cloned once for each rune.
		Tap(runes[1]);
		Assert.False(complete.Value);
		Tap(runes[0]);
		Assert.True(complete.Value);
		Assert.Equal(2, GameObject.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Count(t => t.name == "Yes(Clone)"));
		AssertCompleted(puzzle, done);
	}

	[Fact]
	public void G6_SafeRings_TurnedRingsLightEveryColumn()
	{
		SafeRingPuzzle puzzle = null;
		SafeRing[] rings = null;
		Sprite[] lights = null;
		StateBool done = null, open = Var<StateBool>("safe found");
		StateInt[] positions = { Var<StateInt>("ring 0"), Var<StateInt>("ring 1") };
		SpriteUV lit = ScriptableObject.CreateInstance<SpriteUV>();
		Zoomup zoomup = null;
		open.Value = true;
		Play(delegate
		{
			puzzle = new GameObject("Safe").AddComponent<SafeRingPuzzle>();
			done = OnCompleted(puzzle);
			puzzle.InitializedVar = Var<StateBool>("safe initialized");
			puzzle.LightPositions = new[] { 0 };
			lights = new[] { Piece<Sprite>("Light0", 300, 200, null), Piece<Sprite>("Light1", 300, 100, null) };
			rings = new[] { Piece<SafeRing>("Outer", -100, 0, puzzle.gameObject), Piece<SafeRing>("Inner", 100, 0, puzzle.gameObject) };
			for (int i = 0; i < 2; i++)
			{
				// Each ring drives one light, and both lights share the lit UV, so GetSpriteUV can
				// be compared with it.
				lights[i].m_spriteUV = lit;
				rings[i].LightOn = new[] { lights[i] };
				// Outer's one true lens is at index 1 and Inner's at index 2, the positions the
				// asserts end on, {1, 2}.
				rings[i].Lenses = new[] { false, i == 0, i == 1, false };
				rings[i].PositionVar = positions[i];
				rings[i].ActiveVar = open;
				rings[i].RingMoveTime = 0.2f;
			}
			puzzle.Rings = rings;
			zoomup = ZoomupOf(puzzle.gameObject);
		});
		EngineHost.Run(0.5f);
		// The rings' ActiveVar is already true, yet the puzzle stays inactive until its zoom-up
		// opens; it is active one frame after Open.
		Assert.False(puzzle.Active);
		zoomup.Open();
		EngineHost.Frame();
		Assert.True(puzzle.Active);
		EngineHost.Run(1f);
		// One tap on each ring lights only the first light; Inner needs a second tap to reach
		// position 2, and then both are lit.
		Tap(rings[0]);
		Tap(rings[1]);
		Assert.Same(lit, lights[0].GetSpriteUV());
		Assert.Null(lights[1].GetSpriteUV());
		Assert.False(done.Value);
		Tap(rings[1]);
		Assert.Equal(new[] { 1, 2 }, positions.Select(p => p.Value));
		Assert.True(lights.All(l => l.GetSpriteUV() == lit));
		AssertCompleted(puzzle, done);
	}

	// A drag as the player does it: press on piece, move to world point to in steps, release.
	static void Drag(Component piece, Vector3 to)
	{
		Vector3 from = Camera.main.WorldToScreenPoint(piece.transform.position), at = Camera.main.WorldToScreenPoint(to);
		EngineHost.SetMouse(from, true);
		EngineHost.Frame();
		// Five pressed moves carry the cursor 1/5, 2/5 and on up to the whole way before the
		// release.
		for (int i = 1; i <= 5; i++)
		{
			EngineHost.SetMouse(Vector3.Lerp(from, at, i / 5f), true);
			EngineHost.Frame();
		}
		EngineHost.SetMouse(at, false);
		EngineHost.Frame();
		// 0.2 s after the release lets the drop settle before the asserts read it.
		EngineHost.Run(0.2f);
	}

	[Fact]
	public void G7_Hanoi_DraggedPiecesSortOntoTheirTypedTowers()
	{
		HanoiPuzzle puzzle = null;
		HanoiTower[] towers = null;
		HanoiPiece[] pieces = null;
		StateBool done = null, open = Var<StateBool>("towers open");
		StateString state = Var<StateString>("hanoi");
		Play(delegate
		{
			puzzle = new GameObject("Hanoi").AddComponent<HanoiPuzzle>();
			puzzle.m_secondsToSkip = 1f;
			done = OnCompleted(puzzle);
			towers = Enumerable.Range(0, 3).Select(i => new GameObject("Tower" + i).AddComponent<HanoiTower>()).ToArray();
			for (int i = 0; i < 3; i++)
			{
				towers[i].transform.position = new Vector3(-200 + 200 * i, 0, 0);
				// Towers stand at x -200, 0 and 200 with types 0, 1 and -1.
				towers[i].m_type = i == 2 ? -1 : i;
				towers[i].m_anchorPoints = new[] { towers[i].gameObject };
			}
			pieces = Enumerable.Range(0, 2).Select(i => Piece<HanoiPiece>("Piece" + i, 200 - 400 * i, 0, null, typeof(Draggable))).ToArray();
			for (int i = 0; i < 2; i++)
			{
				pieces[i].m_type = i;
				// Piece 0 (type 0) starts on tower 2 at x 200, and piece 1 (type 1) on tower 0 at
				// x -200, so neither starts on the tower of its own type.
				pieces[i].m_currentTower = towers[2 - 2 * i];
			}
			TitleScene.Set(puzzle, "m_towers", towers);
			TitleScene.Set(puzzle, "m_pieces", pieces);
			TitleScene.Set(puzzle, "m_stateString", state);
			TitleScene.Set(puzzle, "m_completeVar", done);
			TitleScene.Set(puzzle, "m_activeVar", open);
		});
		EngineHost.Run(0.5f);
		Assert.False(puzzle.Active);
		open.Value = true;
		EngineHost.Frame();
		Assert.True(puzzle.Active);
		// With m_secondsToSkip at 1, the further 1.5 s make the hint mode SKIP.
		EngineHost.Run(1.5f);
		Assert.Equal(HintMode.SKIP, puzzle.GetHintMode());
		// Tower 2 still holds piece 0. Dropping piece 1 there leaves the state empty and sends
		// piece 1 back to tower 0.
		Drag(pieces[1], new Vector3(180, 10, 0));
		Assert.Equal("", state.Value);
		Near(towers[0].transform.position, pieces[1]);
		// Piece 0 dropped on tower 1 is accepted, the state becomes "1000", and no lockout is held
		// during play.
		Drag(pieces[0], new Vector3(20, -10, 0));
		Assert.Equal("1000", state.Value);
		Near(towers[1].transform.position, pieces[0]);
		Assert.False(SkippableLockout.Active);
		// Piece 1 goes to the now-empty tower 2, piece 0 to tower 0, then piece 1 to tower 1. Each
		// piece then sits on the tower of its own type, which completes the puzzle.
		Drag(pieces[1], new Vector3(220, 20, 0));
		Drag(pieces[0], new Vector3(-180, 0, 0));
		Drag(pieces[1], new Vector3(10, 10, 0));
		Assert.Equal("0010", state.Value);
		AssertCompleted(puzzle, done);
	}

	[Fact]
	public void G8_GlassSafe_WheelsTurnedToZeroOpenTheSafe()
	{
		GlassSafePuzzle puzzle = null;
		GlassSafeWheel[] wheels = null;
		StateBool done = null;
		Zoomup zoomup = null;
		// A fixed seed keeps whatever the puzzle draws from UnityEngine.Random the same on every
		// run.
		UnityEngine.Random.seed = 8;
		Play(delegate
		{
			GameObject safe = new GameObject("Safe");
			// The wheels are created before the puzzle is added, and each gets its own MetaState
			// through Meta.
			wheels = Enumerable.Range(0, 3).Select(i => Piece<GlassSafeWheel>("Wheel" + i, -100 + 100 * i, 0, safe)).ToArray();
			puzzle = safe.AddComponent<GlassSafePuzzle>();
			Meta(safe, done = OnCompleted(puzzle));
			foreach (GlassSafeWheel wheel in wheels)
			{
				Meta(wheel.gameObject, done);
				wheel.m_rotateTime = 0.2f;
			}
			puzzle.m_wheels = wheels;
			zoomup = ZoomupOf(safe);
		});
		EngineHost.Run(0.5f);
		Assert.False(puzzle.Active);
		zoomup.Open();
		EngineHost.Frame();
		Assert.True(puzzle.Active);
		EngineHost.Run(1f);
		// After settling, no wheel starts out correct.
		Assert.All(wheels, w => Assert.False(w.Correct));
		foreach (GlassSafeWheel wheel in wheels)
		{
			float angle = wheel.transform.eulerAngles.z;
			Tap(wheel, 0.3f);
			// Each tap turns a wheel by 60 degrees modulo 360, e.g. 330 to 30. The wheel is tapped
			// until Correct, and done stays false until the last wheel is.
			Assert.Equal((angle + 60) % 360, wheel.transform.eulerAngles.z, 1);
			while (!wheel.Correct)
			{
				Assert.False(done.Value);
				Tap(wheel, 0.3f);
			}
		}
		// Every wheel is expected to end at 0 degrees, within 0.1.
		Assert.All(wheels, w => Assert.True(Mathf.Abs(Mathf.DeltaAngle(0, w.transform.eulerAngles.z)) < 0.1f));
		AssertCompleted(puzzle, done);
	}

	[Fact]
	public void G9_Jigsaw_ItemPiecePlacedOnTheBoardAndPiecesDraggedToTheirGoals()
	{
		JigsawPuzzle puzzle = null;
		JigsawPiece[] pieces = null;
		StateBool done = null, held = Var<StateBool>("got corner");
		StateInt used = Var<StateInt>("corners used");
		StateString state = Var<StateString>("jigsaw");
		InventoryItem corner = Var<InventoryItem>("Corner");
		corner.m_name = "Corner";
		corner.m_enablers = new[] { held };
		// held puts the corner in the tray. used is an int disabler, and once it reads 1 the
		// corner's Quantity is 0.
		corner.m_intDisablers = new[] { used };
		held.Value = true;
		Play(delegate
		{
			Tray(corner);
			puzzle = Piece<JigsawPuzzle>("Board", 0, 0, null);
			// The board is scaled to 600 so its collider covers both goal points.
			puzzle.transform.localScale = new Vector3(600, 600, 1);
			done = OnCompleted(puzzle);
			puzzle.m_dragger = new GameObject("Dragger", typeof(Draggable)).AddComponent<JigsawPieceDragger>();
			puzzle.m_serializedState = state;
			puzzle.m_absoluteAssembly = true;
			pieces = new[] { Piece<JigsawPiece>("Corner", 0, 0, null), Piece<JigsawPiece>("Edge", -250, -200, null) };
			pieces[0].m_item = corner;
			pieces[0].m_itemConsumedCountVar = used;
			for (int i = 0; i < 2; i++)
			{
				// Goal points are (100, 100) for the corner and (-100, 100) for the edge.
				TitleScene.Set(pieces[i], "m_goalPoint", new Vector2(100 - 200 * i, 100));
				pieces[i].m_joinsWith = new JigsawPiece[0];
			}
			puzzle.m_pieces = pieces;
		});
		EngineHost.Run(1f);
		Assert.True(puzzle.Active);
		Assert.False(pieces[0].Placed);
		// At the start the board is on Layer.IgnoreRaycast and the corner's slot sparkles blue.
		Assert.Equal(Layer.IgnoreRaycast, puzzle.gameObject.layer);
		InventoryDisplayItem slot = GameObject.FindObjectsOfType(typeof(InventoryDisplayItem)).Cast<InventoryDisplayItem>().Single(s => s.Item == corner);
		Assert.True(slot.SparklingBlue);
		// Selecting the corner and tapping the board places it: the consumed count becomes 1,
		// Quantity drops to 0 and the state reads "p p".
		Tap(slot);
		Assert.Same(corner, InventoryDisplay.CurrentlySelectedItem);
		Tap(puzzle);
		Assert.True(pieces[0].Placed);
		Assert.Equal(1, used.Value);
		Assert.Equal(0, corner.Quantity);
		Assert.Equal("p p", state.Value);
		// Dropped near its goal, the corner snaps to (100, 100) and its entry becomes "0"; the
		// edge's entry becomes "1" the same way, which completes the puzzle.
		Drag(pieces[0], new Vector3(110, 90, 0));
		Assert.Equal("0 p", state.Value);
		Near(new Vector3(100, 100, pieces[0].transform.position.z), pieces[0]);
		Assert.False(done.Value);
		Drag(pieces[1], new Vector3(-95, 105, 0));
		Assert.Equal("0 1", state.Value);
		AssertCompleted(puzzle, done);
		// Saved with the corner joined to the edge's cluster: reloaded, it hangs on the edge, their goals' distance apart.
		state.Value = "1 p";
		Application.LoadLevel(TitleScene.kStartScene);
		EngineHost.Run(1f);
		Assert.Same(pieces[1], pieces[0].ClusterRoot);
		// The edge stands at (-250, -200), and the corner's goal lies (200, 0) from the edge's
		// goal, so the corner hangs at (-50, -200).
		Near(new Vector3(-50, -200, pieces[0].transform.position.z), pieces[0]);
	}

	[Fact]
	public void G10_Wavelength_ControlsMatchThePlayerWaveToEachGoalInTurn()
	{
		WavelengthPuzzle puzzle = null;
		WavelengthControl[] controls = null;
		StateBool done = null;
		StateInt progress = Var<StateInt>("waves matched");
		Play(delegate
		{
			puzzle = new GameObject("Oscilloscope").AddComponent<WavelengthPuzzle>();
			done = OnCompleted(puzzle);
			puzzle.ProgressVar = progress;
			puzzle.TransitionParticles = new GameObject("Sparks").AddComponent<ParticleEmitter>();
			puzzle.TransitionTime = 0.2f;
			Func<string, float, float, float, WavelengthWave> wave = delegate(string name, float frequency, float amplitude, float phase)
			{
				WavelengthWave w = new GameObject(name).AddComponent<WavelengthWave>();
				w.Frequency = frequency;
				w.Amplitude = amplitude;
				w.Phase = phase;
				// Each property has a maximum of 3, above every value the goals need.
				w.MaxFrequency = w.MaxAmplitude = w.MaxPhase = 3;
				w.TransitionTime = 0.2f;
				return w;
			};
			// The player starts at frequency 1, amplitude 1, phase 0; goal 0 differs only in
			// frequency, and goal 1 is (2, 2, 1).
			puzzle.PlayerWave = wave("Player", 1, 1, 0);
			puzzle.GoalWaves = new[] { wave("Goal0", 2, 1, 0), wave("Goal1", 2, 2, 1) };
			controls = Enumerable.Range(0, 3).Select(i => Piece<WavelengthControl>("Control" + i, -100 + 100 * i, -200, puzzle.gameObject, typeof(Sprite))).ToArray();
			for (int i = 0; i < 3; i++)
			{
				controls[i].Type = (WavelengthControl.WavelengthControlType)i;
				controls[i].Amount = 1;
			}
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		// Control 0 matches goal 0, so progress is 1. Control 1 changes amplitude, but the phase
		// still differs from goal 1, so progress stays 1. Control 2 then matches goal 1.
		Tap(controls[0], 1f);
		Assert.Equal(1, progress.Value);
		Tap(controls[1], 1f);
		Assert.Equal(1, progress.Value);
		Assert.False(done.Value);
		Tap(controls[2]);
		Assert.Equal(2, progress.Value);
		// The player wave's local scale is expected to carry (frequency, amplitude, phase), here
		// near (2, 2, 1).
		Assert.True(Vector3.Distance(new Vector3(2, 2, 1), puzzle.PlayerWave.transform.localScale) < 0.2f);
		AssertCompleted(puzzle, done);
	}

	[Fact]
	public void G11_WaterLevels_ValvesShiftTubesWithinLimitsUntilAllAtGoal()
	{
		WaterLevelPuzzle puzzle = null;
		WaterLevelTube[] tubes = null;
		WaterLevelControl valve = null;
		StateBool done = null;
		SpriteUV lit = ScriptableObject.CreateInstance<SpriteUV>();
		Play(delegate
		{
			puzzle = new GameObject("Tubes").AddComponent<WaterLevelPuzzle>();
			done = OnCompleted(puzzle);
			puzzle.TimePerLevel = 0.5f;
			tubes = Enumerable.Range(0, 2).Select(i => new GameObject("Tube" + i).AddComponent<WaterLevelTube>()).ToArray();
			for (int i = 0; i < 2; i++)
			{
				// Tube 0 goes from level 0 to goal 2 and tube 1 from level 1 to goal 0; each level
				// is 10 units higher, up to 3.
				tubes[i].GoalLevel = 2 - 2 * i;
				tubes[i].StartLevel = i;
				tubes[i].MaxLevel = 3;
				tubes[i].LevelOffset = 10;
				tubes[i].Water = new GameObject("Water" + i).transform;
				tubes[i].GoalLight = Piece<Sprite>("Light" + i, 0, 200, null);
				tubes[i].GoalLight.m_spriteUV = lit;
				tubes[i].GoalParticles = new GameObject("Bubbles" + i).AddComponent<ParticleSystem>();
			}
			puzzle.Tubes = tubes;
			valve = Piece<WaterLevelControl>("Valve", 0, -200, null);
			valve.LevelAdjustments = new[] { 1, -1 };
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		// Tube 1 starts at level 1, so its water sits at 1 × 10.
		Assert.Equal(10f, tubes[1].Water.position.y, 3);
		// The valve adds 1 to tube 0 and takes 1 from tube 1. That gives levels {1, 0} with water
		// near 10 and 0, and only tube 1's goal light uses the lit UV.
		Tap(valve, 1f);
		Assert.Equal(new[] { 1, 0 }, tubes.Select(t => t.CurrentLevel));
		Assert.InRange(tubes[0].Water.position.y, 9f, 10f);
		Assert.InRange(tubes[1].Water.position.y, 0f, 1f);
		Assert.Equal(new[] { null, lit }, tubes.Select(t => t.GoalLight.GetSpriteUV()));
		Assert.False(done.Value);
		// A second turn gives {2, 0}: tube 1 stays at 0 instead of going below it, while tube 0
		// reaches its goal. Both lights and both particle emissions are then on.
		Tap(valve);
		Assert.Equal(new[] { 2, 0 }, tubes.Select(t => t.CurrentLevel));
		Assert.True(tubes.All(t => t.GoalLight.GetSpriteUV() == lit && t.GoalParticles.enableEmission));
		AssertCompleted(puzzle, done);
	}

	[Fact]
	public void G12_ColumnSums_SwappedDigitsMeetEachLevelsTotals()
	{
		ColumnSumPuzzle puzzle = null;
		StateBool done = null, between = Var<StateBool>("level one solved");
		StateInt level = Var<StateInt>("sum level");
		StateString positions = Var<StateString>("sum positions");
		Play(delegate
		{
			GameObject digit = EngineHost.Prefab("Digit", typeof(MeshRenderer), typeof(BoxCollider), typeof(PixelCorrectSpriteText), typeof(ParticleEmitter), typeof(ColumnSumDigit));
			digit.transform.localScale = new Vector3(50, 50, 1);
			digit.GetComponent<PixelCorrectSpriteText>().Font = GameScene.Font();
			digit.GetComponent<ColumnSumDigit>().SelectedEmitter = digit.GetComponent<ParticleEmitter>();
			puzzle = new GameObject("Sums").AddComponent<ColumnSumPuzzle>();
			done = OnCompleted(puzzle);
			// Two rows of digits at y 100 and 0 sit in columns at x -100 and 100, with the totals
			// at y 200.
			puzzle.Rows = new[] { 100f, 0f };
			puzzle.Columns = new[] { -100f, 100f };
			puzzle.TotalRow = 200;
			puzzle.DigitPrefab = puzzle.TotalPrefab = digit.GetComponent<ColumnSumDigit>();
			ColumnSumLevel first = new ColumnSumLevel(), second = new ColumnSumLevel();
			first.Totals = new[] { 5, 5 };
			second.Totals = new[] { 3, 7 };
			puzzle.Levels = new[] { first, second };
			puzzle.LevelVar = level;
			puzzle.PositionsVar = positions;
			puzzle.SwapTime = 0.2f;
			puzzle.TotalsDisappearDelay = 1f;
			puzzle.ActionQueueBetweenLevels = new[] { Sets(between) };
		});
		// Finds a digit by value in the two rows below y 150, skipping the totals row at 200,
		// which uses the same prefab.
		Func<int, ColumnSumDigit> digitOf = value => GameObject.FindObjectsOfType(typeof(ColumnSumDigit)).Cast<ColumnSumDigit>().First(d => d.Value == value && d.transform.position.y < 150);
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		// The first tap selects a digit and turns its emitter on; the second, settled tap swaps
		// the two digits.
		Game.Tap(digitOf(3).gameObject);
		Assert.True(digitOf(3).GetComponent<ParticleEmitter>().emit);
		// That swap meets level one's totals {5, 5}: the level variable becomes 1 and the
		// between-levels queue sets between.
		Tap(digitOf(4));
		Assert.Equal("00011110", positions.Value);
		Assert.Equal(1, level.Value);
		Assert.True(between.Value);
		// A swap within a column while the met totals still show counts no second level.
		Game.Tap(digitOf(1).gameObject);
		Tap(digitOf(4));
		Assert.Equal(1, level.Value);
		Game.Tap(digitOf(4).gameObject);
		Tap(digitOf(1));
		EngineHost.Run(0.5f);
		// This swap meets level two's totals {3, 7}, so the level reaches 2 and the puzzle
		// completes.
		Game.Tap(digitOf(4).gameObject);
		Tap(digitOf(2));
		Assert.Equal("00101101", positions.Value);
		Assert.Equal(2, level.Value);
		AssertCompleted(puzzle, done);
		// Nor does one after the last level.
		Game.Tap(digitOf(1).gameObject);
		Tap(digitOf(2));
		Assert.Equal(2, level.Value);
	}

	[Fact]
	public void G13_ButtonSwap_ButtonsSwapIconsIntoTheTargetOrder()
	{
		ButtonSwapPuzzle puzzle = null;
		ButtonSwapIcon[] icons = null;
		ButtonSwapButton[] buttons = null;
		StateBool done = null, solved = Var<StateBool>("swap solved");
		Play(delegate
		{
			puzzle = new GameObject("Swap").AddComponent<ButtonSwapPuzzle>();
			Meta(puzzle.gameObject, done = OnCompleted(puzzle));
			// Three icons stand in a row at y 100, each with its own emitter.
			icons = Enumerable.Range(0, 3).Select(i => Piece<ButtonSwapIcon>("Icon" + i, -100 + 100 * i, 100, null, typeof(ParticleEmitter))).ToArray();
			foreach (ButtonSwapIcon icon in icons)
			{
				icon.m_emitter = icon.GetComponent<ParticleEmitter>();
			}
			// Two buttons sit between the icons, at x -50 and 50.
			buttons = Enumerable.Range(0, 2).Select(i => Piece<ButtonSwapButton>("Button" + i, -50 + 100 * i, -100, puzzle.gameObject, typeof(Animation))).ToArray();
			for (int i = 0; i < 2; i++)
			{
				Animation swing = buttons[i].animation;
				swing.playAutomatically = false;
				swing.clip = new AnimationClip { name = "Swing", length = 0.3f };
				// Button i swaps icon positions i and i + 1.
				TitleScene.Set(buttons[i], "m_firstPosition", i);
				TitleScene.Set(buttons[i], "m_secondPosition", i + 1);
				TitleScene.Set(buttons[i], "m_animation", swing);
				TitleScene.Set(buttons[i], "m_firstHolder", new GameObject("Holder" + i + "a").transform);
				TitleScene.Set(buttons[i], "m_secondHolder", new GameObject("Holder" + i + "b").transform);
			}
			puzzle.m_icons = icons.ToArray();
			// The target order is icon 1, icon 2, icon 0.
			puzzle.m_targetOrder = new[] { icons[1], icons[2], icons[0] };
			puzzle.m_buttons = buttons;
			TitleScene.Set(puzzle, "m_setTrueOnCompleted", solved);
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		// Button 0 swaps positions 0 and 1, giving [1, 0, 2]. Only position 0 now holds its target
		// icon, and only that icon's emitter is on.
		Tap(buttons[0]);
		Assert.Equal(new[] { icons[1], icons[0], icons[2] }, puzzle.Icons);
		Assert.Equal(new[] { true, false, false }, puzzle.Icons.Select(i => i.m_emitter.emit));
		Assert.False(solved.Value);
		// Button 1 swaps positions 1 and 2, giving [1, 2, 0], the target order, which sets the
		// variable in m_setTrueOnCompleted.
		Tap(buttons[1]);
		Assert.Equal(puzzle.m_targetOrder, puzzle.Icons);
		Assert.True(solved.Value);
		AssertCompleted(puzzle, done);
	}
}
