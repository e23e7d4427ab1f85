// The puzzle jobs G21–G40 in JOBS.md: each built in the start scene as a scene holds it, driven by taps, drags or the caller's public call as a player does.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static PuzzleScene;

/// <summary>
/// Every fact builds its puzzle inside Play from bare game objects, then works it with taps, drags,
/// frames and timed runs, and checks the state bools that the puzzle's action queues set.
/// </summary>
public class PuzzleTests2
{
	[Fact]
	public void G21_SymbolOrb_StoppingOnEachGoalRunsItsQueueThenCompletes()
	{
		StateBool sun = Bool("sun"), moon = Bool("moon"), done = Bool("done");
		SymbolOrb orb = null;
		GameObject left = null, right = null, up = null;
		Play(delegate
		{
			// The grid is 4 by 3, with two goals: sun at column 1, row 0 and moon at column 3, row
			// 1. Each goal's queue sets its own bool, and the completion queue sets done.
			orb = Make<SymbolOrb>("Orb", "m_countX", 4, "m_countY", 3, "m_symbolSize", new Vector2(90, 30), "m_lowLeft", new Vector2(0, 30),
				"m_baseTurnSpeed", 90f, "m_turnAccel", 360f, "m_goalVars", new[] { sun, moon }, "m_goalX", new[] { 1, 3 }, "m_goalY", new[] { 0, 1 },
				"m_goalActionQueues", new[] { Sets(sun), Sets(moon) }, "m_actionQueueOnCompleted", Sets(done));
			left = Part("Left", -200, 0, null, typeof(SymbolOrbButton));
			right = Part("Right", 200, 0, null, typeof(SymbolOrbButton));
			up = Part("Up", 0, 200, null, typeof(SymbolOrbButton));
			// The three buttons drive the same orb and differ only in the step they add: -1 or +1
			// across, or +1 up.
			Set(left.GetComponent<SymbolOrbButton>(), "m_orb", orb, "m_moveX", -1);
			Set(right.GetComponent<SymbolOrbButton>(), "m_orb", orb, "m_moveX", 1);
			Set(up.GetComponent<SymbolOrbButton>(), "m_orb", orb, "m_moveY", 1);
		});
		// One step right stops the orb on the sun goal at (1, 0), so only sun is set so far.
		Tap(right, 3f);
		Assert.True(sun.Value);
		Assert.False(moon.Value);
		// For the moon to be reached, the two left steps must take column 1 to 0 and then wrap
		// across the four columns to 3. The up step then stops the orb on (3, 1).
		Tap(left);
		Tap(left);
		Tap(up, 3f);
		Assert.True(moon.Value);
		// Once both goals have been visited, the completion queue runs and the orb goes inactive.
		Assert.True(done.Value);
		Assert.False(orb.Active);
	}

	[Fact]
	public void G22_Telescope_WrongCoordinatesRunTheErrorQueueAndResetRightOnesWin()
	{
		StateBool error = Bool("error"), done = Bool("done");
		TelescopePuzzle scope = null;
		GameObject right = null, up = null, go = null;
		TextMesh x = null, y = null;
		Play(delegate
		{
			scope = Make<TelescopePuzzle>("Telescope");
			Meta(scope.gameObject, done);
			x = Make<TextMesh>("X");
			y = Make<TextMesh>("Y");
			// The target is (2, 1) inside a 5 by 5 field, and the two text meshes show the current
			// x and y.
			Set(scope, "m_field", new GameObject("Field").transform, "m_minRange", new GameObject("Min").transform, "m_maxRange", new GameObject("Max").transform,
				"m_maxCoord", new Vector2(5, 5), "m_targetCoord", new Vector2(2, 1), "m_xCoordText", x, "m_yCoordText", y, "m_errorAQ", Sets(error),
				"m_actionQueueOnCompleted", Sets(done));
			right = Part("Right", 200, 0, scope.transform, typeof(Animation), typeof(TelescopeButton));
			up = Part("Up", 0, 200, scope.transform, typeof(Animation), typeof(TelescopeButton));
			go = Part("Go", 0, 0, scope.transform, typeof(Animation), typeof(TelescopeButton));
			Set(right.GetComponent<TelescopeButton>(), "m_move", new Vector2(1, 0));
			Set(up.GetComponent<TelescopeButton>(), "m_move", new Vector2(0, 1));
			Set(go.GetComponent<TelescopeButton>(), "m_isGoButton", true);
		});
		// One step right gives (1, 0), which is wrong. Go then runs the error queue, and the x
		// readout is back at 0.
		Tap(right);
		Tap(go);
		Assert.True(error.Value);
		Assert.Equal("0", x.text);
		// From the reset, two steps right and one up reach the target (2, 1), as both readouts
		// show.
		Tap(right);
		Tap(right);
		Tap(up);
		Assert.Equal("2", x.text);
		Assert.Equal("1", y.text);
		Tap(go, 2f);
		Assert.True(done.Value);
		Assert.False(scope.Active);
	}

	[Fact]
	public void G23_ThreeHexes_RotatorCyclesShardsUntilEachHexHoldsOneType()
	{
		StateBool done = Bool("done");
		ThreeHexPuzzle hexes = null;
		GameObject rotator = null;
		Play(delegate
		{
			hexes = Make<ThreeHexPuzzle>("Hexes", "m_rotateTime", 0.3f, "m_actionQueueOnCompleted", Sets(done));
			Meta(hexes.gameObject, done);
			// Read in threes (0–2, 3–5, 6–8), each hex holds two matching shards. The odd shard in
			// each sits at index 2, 5 or 8 and holds type 2, 0 or 1.
			int[] types = { 0, 0, 2, 1, 1, 0, 2, 2, 1 };
			Set(hexes, "m_shards", types.Select((t, i) => Make<ThreeHexShard>("Shard" + i, "m_shardType", t)).ToArray());
			rotator = Part("Rotator", 0, 0, null, typeof(ThreeHexRotate));
			// The rotator cycles only shards 2, 5 and 8.
			Set(rotator.GetComponent<ThreeHexRotate>(), "m_puzzle", hexes, "m_rotates", new[] { 2, 5, 8 });
		});
		// After one turn the odd shards are still misplaced. The test relies on a second turn
		// moving each type on by two listed places, so that 0, 1 and 2 end up in the hexes that
		// already hold two of them.
		Tap(rotator, 1f);
		Assert.False(done.Value);
		Tap(rotator, 2f);
		Assert.True(done.Value);
		Assert.False(hexes.Active);
	}

	[Fact]
	public void G24_TileRotate_TurningTilesAndLinkedTilesUprightCompletes()
	{
		StateBool done = Bool("done");
		TileRotatePuzzle board = null;
		GameObject linked = null, symmetric = null;
		// Fixes UnityEngine.Random's seed before the scene is built, so any random start drawn
		// from it is the same on every run.
		UnityEngine.Random.seed = 24;
		Play(delegate
		{
			board = Make<TileRotatePuzzle>("Board", "m_actionQueueOnCompleted", Sets(done));
			Meta(board.gameObject, done);
			symmetric = Part("Symmetric", 100, 0, board.transform, typeof(TileRotateSymmetricTile));
			linked = Part("Linked", -100, 0, board.transform, typeof(TileRotateTile));
			// The symmetric tile turns only itself, while the linked tile also turns the symmetric
			// one.
			Set(symmetric.GetComponent<TileRotateTile>(), "m_alsoRotate", new TileRotateTile[0]);
			Set(linked.GetComponent<TileRotateTile>(), "m_alsoRotate", new[] { symmetric.GetComponent<TileRotateTile>() });
		});
		// Counts quarter turns from the z angle. For example, 270° gives 3, and 359.9° rounds to
		// 4, which % 4 folds back to 0.
		Func<GameObject, int> turns = tile => Mathf.RoundToInt(tile.transform.eulerAngles.z / 90) % 4;
		int before = turns(symmetric);
		Tap(linked);
		// One tap on the linked tile turns the symmetric tile a quarter as well.
		Assert.Equal((before + 1) % 4, turns(symmetric));
		// Turns the linked tile upright; done must stay unset while it is not. Each tap here also
		// turns the symmetric tile.
		while (turns(linked) != 0)
		{
			Assert.False(done.Value);
			Tap(linked);
		}
		// The test expects the symmetric tile to be accepted at either 0 or 2 quarter turns.
		// Tapping it alone leaves the linked tile at 0.
		while (turns(symmetric) % 2 != 0)
		{
			Tap(symmetric);
		}
		EngineHost.Run(1f);
		Assert.True(done.Value);
		Assert.False(board.Active);
	}

	[Fact]
	public void G25_Meddle_PartsCycleThemselvesAndTheirMeddlesUntilAllAtGoal()
	{
		StateBool done = Bool("done");
		WolfMGPuzzle lab = null;
		GameObject flask = null, burner = null;
		Play(delegate
		{
			// Three frames shared by both parts, one for each state from 0 to 2.
			SpriteUV[] sprites = { ScriptableObject.CreateInstance<SpriteUV>(), ScriptableObject.CreateInstance<SpriteUV>(), ScriptableObject.CreateInstance<SpriteUV>() };
			lab = Make<WolfMGPuzzle>("Lab", "m_actionQueueOnCompleted", Sets(done));
			Meta(lab.gameObject, done);
			flask = Part("Flask", -100, 0, lab.transform, typeof(Sprite), typeof(WolfMGPart));
			burner = Part("Burner", 100, 0, lab.transform, typeof(Sprite), typeof(WolfMGPart));
			Set(burner.GetComponent<WolfMGPart>(), "m_sprites", sprites, "m_goalState", 2, "m_meddlesWith", new WolfMGPart[0]);
			// The flask's goal is state 1, and a tap on it also steps the burner, whose goal is 2.
			Set(flask.GetComponent<WolfMGPart>(), "m_sprites", sprites, "m_goalState", 1, "m_meddlesWith", new[] { burner.GetComponent<WolfMGPart>() });
			lab.m_meddles = new[] { flask.GetComponent<WolfMGPart>(), burner.GetComponent<WolfMGPart>() };
		});
		// One tap on the flask advances the burner from 0 to 1, and the burner's sprite shows
		// frame 1 to match.
		Tap(flask);
		Assert.Equal(1, burner.GetComponent<WolfMGPart>().State);
		Assert.Same(Frames(burner)[1], burner.GetComponent<Sprite>().GetSpriteUV());
		Assert.False(done.Value);
		// One more tap takes the burner from 1 to its goal of 2. The test expects the puzzle to
		// complete then, with the flask at its own goal.
		Tap(burner, 2f);
		Assert.True(done.Value);
		Assert.False(lab.Active);
	}

	static SpriteUV[] Frames(GameObject part)
	{
		// Reads the part's non-public m_sprites array by reflection, so a displayed frame can be
		// compared by reference with the frame for a state.
		return (SpriteUV[])typeof(WolfMGPart).GetField("m_sprites", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(part.GetComponent<WolfMGPart>());
	}

	[Fact]
	public void G26_Zodiac_ButtonsSwapNeighboursUntilAllSymbolsInOrder()
	{
		StateBool done = Bool("done");
		ZodiacPuzzle wheel = null;
		// Fixes the random seed so the starting shuffle of the symbols is the same on every run.
		UnityEngine.Random.seed = 1;
		Play(delegate
		{
			wheel = Make<ZodiacPuzzle>("Zodiac", "m_lights", new Sprite[0], "m_actionQueueOnCompleted", Sets(done));
			Meta(wheel.gameObject, done);
			wheel.m_symbols = new ZodiacSymbol[4];
			wheel.m_buttons = new ZodiacButton[4];
			for (int i = 0; i < 4; i++)
			{
				// Symbol i starts in slot i at (-150 + 100 * i, 100), with its button 200 units
				// below it.
				wheel.m_symbols[i] = Part("Symbol" + i, -150 + 100 * i, 100, null, typeof(ZodiacSymbol)).GetComponent<ZodiacSymbol>();
				wheel.m_symbols[i].m_index = i;
				wheel.m_buttons[i] = Part("Button" + i, -150 + 100 * i, -100, null, typeof(Animation), typeof(ZodiacButton)).GetComponent<ZodiacButton>();
				wheel.m_buttons[i].m_index = i;
				wheel.m_buttons[i].m_glowSprite = new GameObject("Glow" + i, typeof(Sprite)).GetComponent<Sprite>();
			}
		});
		// Returns the index of the symbol now in slot place, found within one unit of that slot's
		// position. For example, slot 2 is at (50, 100).
		Func<int, int> at = place => wheel.m_symbols.Single(s => Vector3.Distance(s.transform.position, new Vector3(-150 + 100 * place, 100, 0)) < 1).m_index;
		EngineHost.Run(2f);
		// After the start-up time, the shuffle must have left the symbols out of order.
		Assert.NotEqual(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(at));
		// A bubble sort: button i swaps the symbols in slots i and i + 1. Four passes are more
		// than the three that four symbols need.
		for (int pass = 0; pass < 4; pass++)
		{
			for (int i = 0; i < 3; i++)
			{
				if (at(i) > at(i + 1))
				{
					Tap(wheel.m_buttons[i].gameObject, 2f);
					// A button's glow is on exactly when the symbol now in its own slot i is
					// symbol i.
					Assert.True(wheel.m_buttons[i].m_glowSprite.renderer.enabled == (at(i) == i));
				}
			}
		}
		Assert.True(done.Value);
		Assert.False(wheel.Active);
	}
	[Fact]
	public void G29_ConnectDots_OnlyTheNextDotConnectsLinesJoinThemInOrder()
	{
		StateBool done = Bool("done");
		ConnectDotsPuzzle star = null;
		GameObject[] dots = new GameObject[3];
		Play(delegate
		{
			star = Make<ConnectDotsPuzzle>("Star", "m_connectSpeed", 1000f, "m_lineWidth", 4f, "m_tileWidth", 10f, "m_actionQueueOnCompleted", Sets(done));
			star.m_helper = Make<ConnectDotsHelper>("Helper");
			star.m_helper.gameObject.AddComponent<Sprite>();
			for (int i = 0; i < 3; i++)
			{
				// The dots stand at (-200, 0), (0, 100) and (200, 0).
				dots[i] = Part("Dot" + i, -200 + 200 * i, 100 * (i % 2), star.transform, typeof(ConnectDotsDot));
			}
			star.m_dots = dots.Select(d => d.GetComponent<ConnectDotsDot>()).ToArray();
			Meta(star.gameObject, done);
		});
		// Dot 1 is not the next dot in order, so tapping it first draws no line.
		Tap(dots[1]);
		Assert.Empty(star.GetComponentsInChildren<LineRenderer>());
		// Tapping dots 0, 1 and 2 in order: dot 0 starts the chain and each later tap joins one
		// line, so three dots give two lines.
		foreach (GameObject dot in dots)
		{
			Tap(dot);
		}
		EngineHost.Run(2f);
		LineRenderer[] lines = star.GetComponentsInChildren<LineRenderer>();
		Assert.Equal(2, lines.Length);
		// The second line ends on the last dot.
		Assert.Equal(dots[2].transform.position, lines[1].GetPosition(1));
		Assert.True(done.Value);
		Assert.False(star.Active);
	}

	[Fact]
	public void G30_ComboLock3D_DialsTurnedToTheirGoalsSetTheToggleAndComplete()
	{
		StateBool toggle = Bool("unlocked"), done = Bool("done");
		StateInt first = ScriptableObject.CreateInstance<StateInt>(), second = ScriptableObject.CreateInstance<StateInt>();
		ComboLock3DPuzzle safe = null;
		GameObject[] dials = new GameObject[2];
		Play(delegate
		{
			safe = Make<ComboLock3DPuzzle>("Safe", "m_completionToggle", toggle, "m_requirementVars", new StateBool[0], "m_actionQueueOnCompleted", Sets(done));
			for (int i = 0; i < 2; i++)
			{
				dials[i] = Part("Dial" + i, -100 + 200 * i, 0, null, typeof(ComboLock3DDial));
			}
			// Dial 0 needs position 2 of 4 and dial 1 needs position 1 of 4. Each dial writes its
			// position to its own StateInt.
			Set(dials[0].GetComponent<ComboLock3DDial>(), "GoalPosition", 2, "NumPositions", 4, "DialMoveTime", 0.2f, "PositionVar", first);
			Set(dials[1].GetComponent<ComboLock3DDial>(), "GoalPosition", 1, "NumPositions", 4, "DialMoveTime", 0.2f, "PositionVar", second);
			safe.Dials = dials.Select(d => d.GetComponent<ComboLock3DDial>()).ToArray();
		});
		// One tap each puts both dials at position 1. Dial 0 is still short of its goal, so the
		// toggle stays off.
		Tap(dials[0]);
		Tap(dials[1]);
		Assert.False(toggle.Value);
		Tap(dials[0], 2f);
		Assert.Equal(new[] { 2, 1 }, new[] { first.Value, second.Value });
		// Each of the 4 positions spans 90°, so position 2 sits at 180° about y.
		Assert.Equal(180f, dials[0].transform.localEulerAngles.y, 1);
		Assert.True(toggle.Value);
		Assert.True(done.Value);
		Assert.False(safe.Active);
	}

	[Fact]
	public void G31_LinearComboLock_WrongCodeScramblesStripsRightCodeCompletes()
	{
		StateBool available = Bool("available"), done = Bool("done");
		LinearComboPuzzle lockPuzzle = null;
		LinearComboDial[] dials = new LinearComboDial[2];
		GameObject[] ups = new GameObject[2];
		GameObject check = null;
		Play(delegate
		{
			lockPuzzle = Make<LinearComboPuzzle>("Lock", "m_activationBool", available, "m_actionQueueOnCompleted", Sets(done));
			for (int i = 0; i < 2; i++)
			{
				dials[i] = Part("Strip" + i, -100 + 200 * i, 0, null, typeof(LinearComboDial)).GetComponent<LinearComboDial>();
				dials[i].m_symbolCount = 4;
				dials[i].m_goalSymbol = i + 1;
				ups[i] = Part("Up" + i, -100 + 200 * i, 100, null, typeof(LinearComboDialButton));
				Set(ups[i].GetComponent<LinearComboDialButton>(), "m_dial", dials[i], "m_adjustment", 1);
			}
			lockPuzzle.m_dials = dials;
			check = Part("Check", 0, -200, null, typeof(LinearComboActivator));
			check.GetComponent<LinearComboActivator>().m_puzzle = lockPuzzle;
		});
		// Setting the activation bool and running one frame makes this lock the active puzzle.
		available.Value = true;
		EngineHost.Frame();
		Assert.Same(lockPuzzle, PuzzleBase.ActivePuzzle);
		// Strip 0 moves up one symbol, from 0 to 1, while strip 1 stays at 0.
		Tap(ups[0]);
		Assert.Equal(new[] { 1, 0 }, dials.Select(d => d.m_symbol));
		// Checking the wrong code starts a skippable lockout, and done is still unset once it has
		// run out.
		Tap(check, 0.5f);
		Assert.True(SkippableLockout.Active);
		EngineHost.Run(2f);
		Assert.False(done.Value);
		// Steps each strip up from wherever it now stands until it shows its goal: 1 for strip 0
		// and 2 for strip 1.
		for (int i = 0; i < 2; i++)
		{
			while (dials[i].m_symbol != dials[i].m_goalSymbol)
			{
				Tap(ups[i]);
			}
		}
		// Each of the four symbols scrolls the strip's background by a quarter, so symbol 2 sits
		// at an offset of 2 / 4 = 0.5.
		Assert.Equal(new Vector2(0, 0.5f), dials[1].GetComponent<UVScroller>().BgOffset);
		Tap(check, 2f);
		Assert.True(done.Value);
		Assert.False(lockPuzzle.Active);
	}

	[Fact]
	public void G33_BellSequence_AWrongBellRestartsTheSequenceTheGoalOrderCompletes()
	{
		StateBool done = Bool("done");
		BellSequencePuzzle belfry = null;
		GameObject[] bells = new GameObject[3];
		Play(delegate
		{
			belfry = Make<BellSequencePuzzle>("Belfry", "RingDelay", 0.3f, "RequiredVars", new StateBool[0], "CompleteVar", done, "m_actionQueueOnCompleted", Sets(done));
			for (int i = 0; i < 3; i++)
			{
				bells[i] = Part("Bell" + i, -200 + 200 * i, 0, null, typeof(Sprite), typeof(SpriteAnimation), typeof(ParticleEmitter), typeof(BellSequenceBell));
				Set(bells[i].GetComponent<BellSequenceBell>(), "RingAnim", bells[i].GetComponent<SpriteAnimation>(), "Particles", bells[i].GetComponent<ParticleEmitter>());
			}
			// The goal order is bell 2, then bell 0, then bell 1.
			belfry.GoalSequence = new[] { 2, 0, 1 }.Select(i => bells[i].GetComponent<BellSequenceBell>()).ToArray();
		});
		// Bell 2 rightly starts the sequence, but bell 1 is wrong. The restart leaves bell 2's
		// particles off.
		Tap(bells[2]);
		Tap(bells[1]);
		Assert.False(bells[2].GetComponent<ParticleEmitter>().emit);
		// Bells 0 then 1 fail as well, since the sequence must begin with bell 2.
		Tap(bells[0]);
		Tap(bells[1]);
		Assert.False(done.Value);
		foreach (int i in new[] { 2, 0, 1 })
		{
			Tap(bells[i]);
		}
		EngineHost.Run(1f);
		Assert.True(done.Value);
		Assert.False(belfry.Active);
	}

	[Fact]
	public void G34_TileSwap_TwoSelectedTilesSwapPositionsRestoredPictureCompletes()
	{
		StateBool done = Bool("done");
		StateString positions = ScriptableObject.CreateInstance<StateString>();
		TileSwapPuzzle picture = null;
		GameObject[] tiles = new GameObject[3];
		// Clears the non-public static s_CInstance before the scene is built, so this test starts
		// with it null whatever ran earlier in the same process.
		typeof(TileSwapPuzzle).GetField("s_CInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		Play(delegate
		{
			Sprite selected = Make<Sprite>("Selected", "m_spriteUV", ScriptableObject.CreateInstance<SpriteUV>());
			picture = Make<TileSwapPuzzle>("Picture", "PositionsVar", positions, "Selected", selected, "SwapTime", 0.3f, "SelectedFadeTime", 0.1f,
				"CompleteVar", done, "ActiveVars", new StateBool[0], "DefaultPosition", "010002", "m_actionQueueOnCompleted", Sets(done));
			for (int i = 0; i < 3; i++)
			{
				tiles[i] = Part("Tile" + i, -200 + 200 * i, 0, null, typeof(Sprite), typeof(TileSwapTile));
			}
			picture.Tiles = tiles.Select(t => t.GetComponent<TileSwapTile>()).ToArray();
		});
		// A slot's x is -200 + 200 * slot, so tile 0, in slot 1, starts at x 0.
		Assert.Equal(0f, tiles[0].transform.position.x);
		// Selecting tiles 0 and 2 swaps their slots: 01 and 02 become 02 and 01, giving 020001.
		Tap(tiles[0]);
		Tap(tiles[2], 1f);
		Assert.Equal("020001", positions.Value);
		Assert.False(done.Value);
		// Swapping tiles 2 and 1 gives 020100. Swapping 0 and 2 then gives 000102, with every tile
		// in its own slot.
		Tap(tiles[2]);
		Tap(tiles[1], 1f);
		Tap(tiles[0]);
		Tap(tiles[2], 2f);
		Assert.Equal("000102", positions.Value);
		Assert.Equal(new[] { -200f, 0f, 200f }, tiles.Select(t => t.transform.position.x));
		Assert.True(done.Value);
		Assert.False(picture.Active);

		// Played again after one swap and skipped: every tile is home, and saved there for the next visit.
		done.Value = false;
		// With done cleared, one frame opens the puzzle again on the solved layout.
		EngineHost.Frame();
		// Swapping tiles 0 and 2 from 000102 gives 020100.
		Tap(tiles[0]);
		Tap(tiles[2], 1f);
		Assert.Equal("020100", positions.Value);
		// Skip puts every tile home and writes 000102 back to the positions variable.
		picture.Skip();
		EngineHost.Run(2f);
		Assert.Equal(new[] { -200f, 0f, 200f }, tiles.Select(t => t.transform.position.x));
		Assert.Equal("000102", positions.Value);
		Assert.True(done.Value);
	}

	[Fact]
	public void G37_LensScroll_DraggingToTheGoalAndDwellingThereCompletes()
	{
		StateBool entered = Bool("entered"), left = Bool("left"), done = Bool("done");
		DragMover lens = null;
		Transform boat = null;
		Play(delegate
		{
			lens = Part("Lens", 0, 0, null, typeof(DragMover)).GetComponent<DragMover>();
			// The lens is 1000 by 600 units. Its goal is an offset of 0.25 within 0.05, held for
			// one second.
			lens.transform.localScale = new Vector3(1000, 600, 1);
			boat = new GameObject("Boat").transform;
			Set(lens, "GoalOffset", 0.25f, "GoalRadius", 0.05f, "GoalActivateTime", 1f, "OnGoalEntered", Sets(entered), "OnGoalLeft", Sets(left),
				"OnComplete", Sets(done), "Scrollers", new ScrollerData[0], "Movers", new[] { boat }, "Lighting", new SpriteUV[0]);
		});
		// Presses from pixels right of screen point (512, 384), moves to the end point while held,
		// then releases, one frame each.
		Action<float, float> drag = delegate(float from, float to)
		{
			EngineHost.SetMouse(new Vector2(512 + from, 384), true);
			EngineHost.Frame();
			EngineHost.SetMouse(new Vector2(512 + to, 384), true);
			EngineHost.Frame();
			EngineHost.SetMouse(new Vector2(512 + to, 384), false);
			EngineHost.Frame();
		};
		// A 500-pixel drag to the left lands on the goal offset of 0.25 and moves the boat to x
		// -250, entering the goal.
		drag(200, -300);
		Assert.Equal(0.25f, lens.Offset, 3);
		Assert.Equal(-250f, boat.position.x, 1);
		Assert.True(entered.Value);
		// A further 200 pixels to the left takes the offset outside the 0.05 goal radius.
		drag(0, -200);
		Assert.True(left.Value);
		// Dragging 200 pixels back to the right re-enters the goal. Half a second of dwell is not
		// enough, but once the one-second GoalActivateTime has passed, the lens completes.
		drag(0, 200);
		EngineHost.Run(0.5f);
		Assert.False(done.Value);
		EngineHost.Run(1f);
		Assert.True(done.Value);
		Assert.False(lens.Active);
		// Once the lens is complete, the same drag no longer moves it, and the offset stays at
		// 0.25.
		drag(200, -300);
		Assert.Equal(0.25f, lens.Offset, 3);
	}

	[Fact]
	public void G38_CatchTheFish_TappedWhileSoughtItFliesToTheCatchAndPromptsTheChecker()
	{
		StateBool seeking = Bool("seeking"), caught = Bool("caught"), caught2 = Bool("caught 2"), checkedVar = Bool("checked");
		Fish fish = null, fish2 = null;
		Transform net = null;
		Play(delegate
		{
			net = new GameObject("Net").transform;
			net.position = new Vector3(300, -300, 0);
			// The checker's queue is in its last state, reached once the second fish is caught too.
			PromptableLauncher checker = Make<PromptableLauncher>("Checker", "m_queues", new[] { new LaunchInfo(), new LaunchInfo(), new LaunchInfo { actionQueue = Sets(checkedVar) } });
			Meta(checker.gameObject, caught2, caught);
			Func<int, StateBool, Fish> make = (x, caughtVar) =>
			{
				Fish f = Part("Fish", x, 0, null, typeof(Animation), typeof(Fish)).GetComponent<Fish>();
				// Each fish swims inside a 200 by 200 box centred on its start x. Once caught, it
				// flies to the net in half a second.
				Set(f, "BoundingBox", new Rect(x - 100, -100, 200, 200), "AverageDashForce", 50f, "MaxSpeed", 40f, "Damping", 20f, "AverageDashTime", 0.5f,
					"AverageDashDelay", 0.5f, "AverageTurnTime", 0.5f, "PaddleAnim", f.GetComponent<Animation>(), "CatchPosition", net, "CatchTime", 0.5f,
					"CaughtVar", caughtVar, "SeekingVar", seeking, "CompleteChecker", checker);
				return f;
			};
			fish = make(0, caught);
			fish2 = make(-300, caught2);
		});
		// With seeking unset, a tap does not catch the fish.
		Tap(fish.gameObject, 0.1f);
		Assert.False(caught.Value);
		Assert.True(fish.gameObject.activeSelf);
		seeking.Value = true;
		Tap(fish.gameObject, 1f);
		Assert.True(caught.Value);
		Assert.InRange(Vector3.Distance(net.position, fish.transform.position), 0f, 10f);
		Assert.False(fish.gameObject.activeSelf);
		// Catching the first fish alone does not reach the checker's last queue.
		Assert.False(checkedVar.Value);
		Tap(fish2.gameObject, 1f);
		Assert.True(checkedVar.Value);
	}

	[Fact]
	public void G39_MorphingObject_AlternatesUntilClickedThenFallsAwayAndStaysFound()
	{
		StateBool found = Bool("found");
		SpriteUV first = ScriptableObject.CreateInstance<SpriteUV>(), second = ScriptableObject.CreateInstance<SpriteUV>();
		Func<GameObject> make = () => Part("Vase", 0, 0, null, typeof(Sprite), typeof(MorphingObject));
		GameObject vase = null;
		Play(delegate
		{
			vase = make();
			Set(vase.GetComponent<MorphingObject>(), "FirstSprite", first, "SecondSprite", second, "AverageChangeTime", 1f, "FlyDownSpeed", 50f, "FoundVar", found);
		});
		Sprite sprite = vase.GetComponent<Sprite>();
		Assert.Same(first, sprite.GetSpriteUV());
		bool morphed = false;
		// Steps up to 120 frames until the sprite swaps to the second frame; the average change
		// time is one second.
		for (int i = 0; i < 120 && !morphed; i++)
		{
			EngineHost.Frame();
			morphed = sprite.GetSpriteUV() == second;
		}
		Assert.True(morphed);
		// A tap sets found, and after falling away the vase is destroyed, which Unity's overloaded
		// == reports as null.
		Tap(vase, 1f);
		Assert.True(found.Value);
		Assert.True(vase == null);
		// A fresh vase built with found already set removes itself after one frame.
		EngineHost.Build(delegate { vase = make(); Set(vase.GetComponent<MorphingObject>(), "FoundVar", found); });
		EngineHost.Frame();
		Assert.True(vase == null);
	}

	[Fact]
	public void G40_ClickToys_ALillypadDriftsWhenTappedABodySpinsAwayFromTheClickedSide()
	{
		Lillypad pad = null;
		Transform wheel = null;
		GameObject spinner = null;
		Play(delegate
		{
			pad = Part("Pad", -200, 0, null, typeof(Lillypad)).GetComponent<Lillypad>();
			Set(pad, "Centre", new GameObject("Pond").transform, "Radius", 300f, "AverageImpulse", 100f, "Damping", 50f, "ClickSounds", new AudioClip[0]);
			// The pond's centre is put on the pad's own start point.
			pad.Centre.position = new Vector3(-200, 0, 0);
			wheel = new GameObject("Wheel").transform;
			spinner = Part("Spinner", 200, 0, null, typeof(ClickRotate));
			// The spinner is 200 wide around x 200, so x 250 falls on its right half and x 150 on
			// its left.
			spinner.transform.localScale = new Vector3(200, 200, 1);
			Set(spinner.GetComponent<ClickRotate>(), "m_bodyToRotate", new[] { wheel }, "m_maxRotationVeloctiy", 90f, "m_impulseMagnitude", 90f);
		});
		Vector3 before = pad.transform.position;
		EngineHost.Run(1f);
		// The pad does not drift until it is tapped.
		Assert.Equal(before, pad.transform.position);
		Tap(pad.gameObject, 1f);
		Assert.NotEqual(before, pad.transform.position);
		Action<float> click = delegate(float x)
		{
			// Sends one zoomed-out click at world point (x, 0) through HybridInput, then runs one
			// second.
			HybridInput.ProcessInput(Zoom.ZoomOut, Camera.main.WorldToScreenPoint(new Vector3(x, 0, 0)));
			EngineHost.Run(1f);
		};
		// A click on the right half spins the wheel at -90° a second, held to the 90 maximum.
		// After one second, eulerAngles.y therefore reads about 270.
		click(250);
		Assert.InRange(wheel.eulerAngles.y, 260f, 275f);
		// An equal click on the left half cancels the spin, so the wheel keeps the angle where it
		// stopped.
		click(150);
		float stopped = wheel.eulerAngles.y;
		EngineHost.Run(1f);
		Assert.Equal(stopped, wheel.eulerAngles.y);
		// With a deceleration a spin dies down by itself.
		Set(spinner.GetComponent<ClickRotate>(), "m_deceleration", 180f);
		// With a deceleration of 180 a second, the 90°-a-second spin from this click dies within
		// half a second, inside the one-second run, so the angle then holds.
		click(150);
		stopped = wheel.eulerAngles.y;
		EngineHost.Run(1f);
		Assert.Equal(stopped, wheel.eulerAngles.y);
	}

	static void Drag(GameObject go, Vector3 to)
	{
		// Presses over the object's screen point for one frame, moves to the target while held for
		// 0.2 seconds, then releases and lets 0.5 seconds pass.
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(go.transform.position), true);
		EngineHost.Frame();
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(to), true);
		EngineHost.Run(0.2f);
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(to), false);
		EngineHost.Run(0.5f);
	}

	[Fact]
	public void G27_DoorDisks_PlacedDisksDraggedToTheirGoalSlotsComplete()
	{
		StateBool done = Bool("done");
		StateBool[] placed = { Bool("placed0"), Bool("placed1") };
		StateInt[] slotOf = { ScriptableObject.CreateInstance<StateInt>(), ScriptableObject.CreateInstance<StateInt>() };
		DoorDiskPuzzle door = null;
		DoorDisk[] disks = new DoorDisk[2];
		// Clears the non-public static s_CInstance so this test starts with it null.
		typeof(DoorDiskPuzzle).GetField("s_CInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		Play(delegate
		{
			door = Make<DoorDiskPuzzle>("Door", "SlotDistance", 50f, "m_actionQueueOnCompleted", Sets(done));
			door.Slots = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				door.Slots[i] = new GameObject("Slot" + i).transform;
				// The three slots stand at x -200, 0 and 200.
				door.Slots[i].position = new Vector3(-200 + 200 * i, 0, 0);
			}
			for (int i = 0; i < 2; i++)
			{
				disks[i] = Part("Disk" + i, 0, -300, null, typeof(Draggable), typeof(DoorDisk)).GetComponent<DoorDisk>();
				// Disk 0's goal is slot 2 and disk 1's goal is slot 0. Each disk records its slot
				// in its own StateInt.
				Set(disks[i], "PlacedVar", placed[i], "PositionVar", slotOf[i], "GoalSlot", 2 - 2 * i);
			}
			door.Disks = disks;
		});
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(door.Slots[0].position), false);
		EngineHost.Frame();
		// Placing both disks puts them in the first free slots in order, slots 0 and 1.
		placed[0].Value = true;
		placed[1].Value = true;
		Assert.Equal(new[] { 0, 1 }, slotOf.Select(v => v.Value));
		Assert.Equal(door.Slots[1].position.x, disks[1].transform.position.x);
		Assert.True(door.Active);
		// Slot 0 is held by disk 0, so dropping disk 1 20 units from it leaves disk 1 in slot 1.
		Drag(disks[1].gameObject, door.Slots[0].position + new Vector3(20, 0, 0));
		Assert.Equal(1, slotOf[1].Value);
		// Disk 0 is dragged to its goal slot 2, which frees slot 0.
		Drag(disks[0].gameObject, door.Slots[2].position);
		Assert.False(done.Value);
		// Slot 0 is now free, so a drop 20 units off, within the 50-unit SlotDistance, snaps disk
		// 1 onto it.
		Drag(disks[1].gameObject, door.Slots[0].position + new Vector3(20, 0, 0));
		EngineHost.Run(2f);
		Assert.Equal(new[] { 2, 0 }, slotOf.Select(v => v.Value));
		Assert.Equal(door.Slots[0].position.x, disks[1].transform.position.x);
		Assert.True(done.Value);
		Assert.False(door.Active);
	}

	[Fact]
	public void G28_ConcentricRings_AfterTheItemIsPlacedCoupledRingsTurnUntilAllShareOneOffset()
	{
		StateBool placed = Bool("placed"), done = Bool("done");
		InventoryItem key = ScriptableObject.CreateInstance<InventoryItem>(), other = ScriptableObject.CreateInstance<InventoryItem>();
		ConcentricMeddlePuzzle lockPuzzle = null;
		ConcentricMeddle[] rings = new ConcentricMeddle[2];
		Play(delegate
		{
			lockPuzzle = Make<ConcentricMeddlePuzzle>("Rings", "m_requiredItem", key, "m_itemPlacedActionQueue", Sets(placed), "m_actionQueueOnCompleted", Sets(done));
			Meta(lockPuzzle.gameObject, done, placed);
			lockPuzzle.m_itemCatcher = Make<ItemCatcher>("Catcher");
			for (int i = 0; i < 2; i++)
			{
				rings[i] = Part("Ring" + i, -100 + 200 * i, 0, lockPuzzle.transform, typeof(ConcentricMeddle)).GetComponent<ConcentricMeddle>();
				Meta(rings[i].gameObject, done, placed);
				// Each ring has four states. Ring 0 keeps its default start and goal, while ring 1
				// starts at 2 with goal 3.
				rings[i].m_numStates = 4;
			}
			rings[0].m_meddlesWith = new[] { rings[1] };
			rings[1].m_meddlesWith = new ConcentricMeddle[0];
			rings[1].m_startState = 2;
			rings[1].m_goalState = 3;
			lockPuzzle.m_meddles = rings;
		});
		// Before the key is placed, a tap leaves the ring at its start state.
		Tap(rings[1].gameObject);
		Assert.Equal(2, rings[1].State);
		// The wrong item does nothing, while the required key runs the item-placed queue.
		lockPuzzle.m_itemCatcher.OnAutoUse(other);
		Assert.False(placed.Value);
		lockPuzzle.m_itemCatcher.OnAutoUse(key);
		EngineHost.Run(0.5f);
		Assert.True(placed.Value);
		// Tapping ring 0 steps it to 1 and, through m_meddlesWith, steps ring 1 from 2 to 3.
		Tap(rings[0].gameObject);
		Assert.Equal(new[] { 1, 3 }, rings.Select(r => r.State));
		// One step of four states is 90° about z.
		Assert.Equal(90f, rings[0].transform.localEulerAngles.z, 1);
		Assert.False(done.Value);
		// The second ring wraps past zero: one step past its goal, as the first ring is past its own.
		Tap(rings[1].gameObject, 3f);
		Assert.Equal(new[] { 0, 3 }, rings.Select(r => r.State));
		Assert.Equal(0f, rings[0].transform.localEulerAngles.z, 1);
		Assert.True(done.Value);
		Assert.False(lockPuzzle.Active);
		// Leaves the static InventoryDisplay.UsedSelectedItem false at the end, whatever the item
		// use above set it to.
		InventoryDisplay.UsedSelectedItem = false;
	}

	// A piece prefab for the light board: a 50-unit collider with the piece script; its own transform marks where reflections show.
	static LightReflectionPiece Mirror<T>(string name, int[] connectivity) where T : LightReflectionPiece
	{
		GameObject prefab = EngineHost.Prefab(name, typeof(BoxCollider), typeof(T));
		prefab.transform.localScale = new Vector3(50, 50, 1);
		LightReflectionPiece piece = prefab.GetComponent<T>();
		piece.Connectivity = connectivity;
		piece.ReflectEffectLocation = new[] { prefab.transform, prefab.transform, prefab.transform, prefab.transform };
		// Only the base piece type is left turnable, while the start and goal subclasses are made
		// fixed.
		piece.Fixed = typeof(T) != typeof(LightReflectionPiece);
		return piece;
	}

	[Fact]
	public void G32_LightReflection_TurningTheMirrorRoutesTheBeamToTheGoalAndEndsTheStage()
	{
		StateBool lit = Bool("lit"), done = Bool("done");
		StateInt stage = ScriptableObject.CreateInstance<StateInt>();
		StateString directions = ScriptableObject.CreateInstance<StateString>();
		directions.Value = string.Empty;
		LightReflectionPuzzle board = null;
		typeof(LightReflectionPuzzle).GetField("s_CInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		Play(delegate
		{
			LightReflectionStage only = new LightReflectionStage();
			// A single stage whose goal is column 2. The beam sprite is 10 units wide, so a beam
			// with x scale s is 10 * s long.
			only.GoalCol = 2;
			only.LightPrefab = EngineHost.Prefab("Beam", typeof(Sprite)).GetComponent<Sprite>();
			only.LightPrefab.m_spriteUV = ScriptableObject.CreateInstance<SpriteUV>();
			only.LightPrefab.m_spriteUV.size = new Vector2(10, 10);
			only.ReflectPrefab = EngineHost.Prefab("Glint");
			only.OnComplete = Sets(lit);
			LightReflectionRow row = new LightReflectionRow();
			row.Col = new[] { new LightReflectionInstance(), new LightReflectionInstance(), new LightReflectionInstance() };
			// One row: the fixed start in column 0, turned once; a turnable lens in column 1; and
			// the fixed goal in column 2.
			row.Col[0].PiecePrefab = Mirror<LightReflectionStartPiece>("Start", new[] { 0, 1, 2, 3 });
			row.Col[0].StartRotation = 1;
			row.Col[1].PiecePrefab = Mirror<LightReflectionPiece>("Lens", new[] { 0, 1, 0, 2 });
			row.Col[2].PiecePrefab = Mirror<LightReflectionGoalPiece>("Goal", new[] { 0, 1, 2, 3 });
			board = Make<LightReflectionPuzzle>("Board", "PieceWidth", 100f, "PieceHeight", 100f, "Row", new[] { row }, "RotateTime", 0.2f, "Stages", new[] { only },
				"CurrentStageVar", stage, "PuzzleStateVar", directions, "MirrorVars", new StateBool[0], "BeamWidth", 1f, "m_actionQueueOnCompleted", Sets(done));
		});
		EngineHost.Run(0.5f);
		// Totals the beam length by summing each beam's x scale times the 10-unit sprite width.
		Func<float> beam = () => UnityEngine.Object.FindObjectsOfType(typeof(Sprite)).Cast<Sprite>().Where(b => b.name.StartsWith("Beam")).Sum(b => b.transform.localScale.x * 10);
		// The state string holds one digit per column. At the start, the beam covers one 100-unit
		// column.
		Assert.Equal("100", directions.Value);
		Assert.Equal(100f, beam(), 1);
		// The lens is the only piece that is not fixed, at column 1 × 100 = x 100.
		GameObject lens = UnityEngine.Object.FindObjectsOfType(typeof(LightReflectionPiece)).Cast<LightReflectionPiece>().Single(p => !p.Fixed).gameObject;
		Assert.Equal(new Vector3(100, 0, 0), lens.transform.position);
		// One turn of the lens gives 110 and carries the beam one column further, to 200 and the
		// goal. The stage counter moves to 1 and both queues run.
		Tap(lens, 2f);
		Assert.Equal("110", directions.Value);
		Assert.Equal(200f, beam(), 1);
		Assert.True(lit.Value);
		Assert.Equal(1, stage.Value);
		Assert.True(done.Value);
		Assert.False(board.Active);

		// A plain mirror as the start: while it turns it sends no light, and it still ends its turn.
		typeof(LightReflectionPuzzle).GetField("s_CInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		LightReflectionRow single = new LightReflectionRow();
		single.Col = new[] { new LightReflectionInstance() };
		single.Col[0].PiecePrefab = Mirror<LightReflectionPiece>("Turning", new[] { 0, 0, 1, 1 });
		directions = ScriptableObject.CreateInstance<StateString>();
		directions.Value = string.Empty;
		// The second board reuses the first board's stages and sits 200 units up.
		EngineHost.Build(() => Make<LightReflectionPuzzle>("Board2", "PieceWidth", 100f, "PieceHeight", 100f, "Row", new[] { single }, "RotateTime", 0.2f,
			"Stages", board.Stages, "CurrentStageVar", ScriptableObject.CreateInstance<StateInt>(), "PuzzleStateVar", directions, "MirrorVars", new StateBool[0], "BeamWidth", 1f)
			.transform.position = new Vector3(0, 200, 0));
		EngineHost.Run(0.5f);
		Tap(UnityEngine.Object.FindObjectsOfType(typeof(LightReflectionPiece)).Cast<LightReflectionPiece>().Single(p => p.name.StartsWith("Turning")), 1f);
		// The turn still ends, and the mirror's digit reads 1.
		Assert.Equal("1", directions.Value);
	}

	[Fact]
	public void G35_Blacksmith_FireBellowsAnvilThenWaterForgesTheStaff()
	{
		StateBool placed = Bool("placed"), done = Bool("done");
		// The staff counts as placed from the start.
		placed.Value = true;
		Blacksmith forge = null;
		GameObject[] levers = new GameObject[4];
		Zoomup zoomup = null;
		Play(delegate
		{
			// A one-sprite sequence shared by every sprite animation and by every sequence field
			// of the forge.
			SpriteSequence seq = ScriptableObject.CreateInstance<SpriteSequence>();
			seq.sprites = new[] { ScriptableObject.CreateInstance<SpriteUV>() };
			seq.offsets = new[] { Vector2.zero };
			Func<string, SpriteAnimation> anim = delegate(string name)
			{
				SpriteAnimation animation = new GameObject(name, typeof(Animation)).AddComponent<SpriteAnimation>();
				animation.m_sequence = seq;
				return animation;
			};
			forge = Make<Blacksmith>("Forge", "m_staffPlaced", placed, "m_staffFinished", done, "m_actionQueueOnCompleted", Sets(done),
				"m_arm", anim("Arm"), "m_armGlow", anim("Glow"), "m_hammer", anim("Hammer"), "m_bellows", anim("Bellows"),
				"m_steam", Make<Animation>("Steam"), "m_sparks", Make<ParticleEmitter>("Sparks"), "m_flames", Make<ParticleEmitter>("Flames"),
				"m_leverUpSfx", new AudioClip[4], "m_leverDownSfx", new AudioClip[4], "m_waterZ", 5f);
			Meta(forge.gameObject, done);
			foreach (string field in new[] { "m_intoFireSeq", "m_intoFireGlowSeq", "m_ontoAnvilSeq", "m_ontoAnvilGlowSeq", "m_intoWaterSeq", "m_intoWaterGlowSeq", "m_completeSeq", "m_hammerReadySeq", "m_hammerStrikeSeq", "m_hammerReturnSeq" })
			{
				Set(forge, field, seq);
			}
			for (int i = 0; i < 4; i++)
			{
				levers[i] = Part("Lever" + i, -300 + 200 * i, 0, forge.transform, typeof(BlacksmithButton));
				// Lever i gets button type i.
				Set(levers[i].GetComponent<BlacksmithButton>(), "m_blacksmith", forge, "m_buttonType", i);
			}
			Set(forge, "m_levers", levers.Select(l => anim("Lever")).ToArray());
			zoomup = ZoomupOf(forge.gameObject);
		});
		// The close-up is opened before any lever is pressed.
		zoomup.Open();
		EngineHost.Run(1f);
		// In the close-up a second press while the water lever plays is ignored: the arm comes back out of the water.
		Tap(levers[1]);
		Tap(levers[1], 5f);
		// The arm ends at z 0 rather than at the m_waterZ of 5.
		Assert.Equal(0f, GameObject.Find("Arm").transform.position.z);
		Assert.False(done.Value);
		// Levers 0 then 2 leave the staff hot, and lever 3 alone does not finish it. Lever 1 after
		// that completes the forge.
		Tap(levers[0], 3f);
		Tap(levers[2], 5f);
		Assert.True(forge.StaffHot);
		Tap(levers[3], 6f);
		Assert.False(done.Value);
		Tap(levers[1], 8f);
		Assert.True(done.Value);
		Assert.False(forge.Active);
	}

	[Fact]
	public void G36_SteamPipes_TurningPipesUntilSteamReachesTheOutletWithoutLeaksCompletes()
	{
		StateBool on = Bool("steam on"), done = Bool("done");
		// The same bool serves as steam-on and as all three fixed flags, so all of them are set.
		on.Value = true;
		StateString layout = ScriptableObject.CreateInstance<StateString>();
		layout.Value = string.Empty;
		SteampipePuzzle boiler = null;
		SteampipePiece source = null, outlet = null;
		SpinZ spinner = null;
		Play(delegate
		{
			// The level's grid is 2 by 1.
			SteampipeLevel level = Make<SteampipeLevel>("Level", "m_gridSize", new Vector2(2, 1));
			source = Part("Source", -100, 0, level.transform, typeof(SteampipePiece)).GetComponent<SteampipePiece>();
			outlet = Part("Outlet", 100, 0, level.transform, typeof(SteampipePiece)).GetComponent<SteampipePiece>();
			// The source opens on sides 0 and 2, the outlet only on side 0. Each neighbour array
			// lists, side by side, the piece on that side: the outlet is on the source's side 0,
			// and the source is on the outlet's side 2.
			Set(source, "m_connectsTo", new[] { true, false, true, false }, "m_leakEmitters", new[] { Make<ParticleEmitter>("Leak") }, "m_rotationSFX", new AudioClip[0]);
			Set(outlet, "m_connectsTo", new[] { true, false, false, false }, "m_leakEmitters", new ParticleEmitter[0], "m_rotationSFX", new AudioClip[0], "m_gridX", 1);
			source.m_neighbours = new[] { outlet, null, null, null };
			outlet.m_neighbours = new[] { null, null, source, null };
			spinner = new GameObject("Spinner", typeof(AudioSource)).AddComponent<SpinZ>();
			Set(level, "m_allPieces", new[] { source, outlet }, "m_sourcePieces", new[] { source }, "m_goalPieces", new[] { outlet }, "m_outputSpinners", new[] { spinner });
			boiler = Make<SteampipePuzzle>("Boiler", "m_inGauge", Make<SteampipeGauge>("In"), "m_outGauge", Make<SteampipeGauge>("Out"), "m_levels", new[] { level },
				"m_currentLevelVar", ScriptableObject.CreateInstance<StateInt>(), "m_steamOn", on, "m_fixed1", on, "m_fixed2", on, "m_fixed3", on, "m_completedVar", done,
				"m_lights", new[] { new GameObject("Light", typeof(Animation), typeof(MeshRenderer)).AddComponent<FlickeringLight>() }, "m_levelStateVar", layout, "m_actionQueueOnCompleted", Sets(done));
		});
		ParticleEmitter leak = GameObject.Find("Leak").GetComponent<ParticleEmitter>();
		// While the outlet does not face the source, the source leaks.
		Assert.True(leak.emit);
		// The layout string holds one rotation digit per piece. One turn of the outlet gives 01,
		// which is still no link, so the output spinner stays at 0.
		Tap(outlet.gameObject);
		Assert.Equal("01", layout.Value);
		Assert.True(leak.emit);
		Assert.Equal(0f, spinner.m_spinRate);
		// A second turn gives 02, and two quarter turns bring the outlet's side 0 opening round to
		// side 2, facing the source. The leak stops, the spinner turns at 300, the out gauge reads
		// 1 and the puzzle completes.
		Tap(outlet.gameObject, 2f);
		Assert.Equal("02", layout.Value);
		Assert.False(leak.emit);
		Assert.Equal(300f, spinner.m_spinRate);
		Assert.Equal(1f, boiler.OutGauge.Value);
		Assert.True(done.Value);
		Assert.False(boiler.Active);
	}
}
