// The puzzle jobs G21–G26, G29–G31 and G33 in JOBS.md: each built in the start scene as a scene holds it, solved by taps as a player does.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests2
{
	static StateBool Bool(string name)
	{
		StateBool variable = ScriptableObject.CreateInstance<StateBool>();
		variable.name = name;
		return variable;
	}

	// A queue that sets variable, as a puzzle's completion or goal queue does.
	static ActionQueue Sets(StateBool variable)
	{
		StateVariableSetter setter = new StateVariableSetter();
		setter.m_bool = variable;
		SetStateVarsAction action = new GameObject("Set " + variable.name).AddComponent<SetStateVarsAction>();
		action.m_sets = new[] { setter };
		ActionQueue queue = new GameObject("On " + variable.name).AddComponent<ActionQueue>();
		queue.m_actions = new ActionQueueElement[] { action };
		queue.m_requiresProfileLock = true;
		return queue;
	}

	// A MetaState whose state 1 always holds and state 2 holds once done is set (the puzzle's completion var).
	static MetaState Meta(GameObject go, StateBool done = null)
	{
		MetaState meta = go.AddComponent<MetaState>();
		MetaStateInfo solved = new MetaStateInfo();
		StateVariableChecker check = new StateVariableChecker();
		check.m_bool = done;
		solved.m_conditions = new[] { check };
		meta.m_states = done != null ? new[] { new MetaStateInfo(), new MetaStateInfo(), solved } : new[] { new MetaStateInfo(), new MetaStateInfo() };
		return meta;
	}

	// Something the player taps: a 50-unit collider at (x, y), under parent, with the given scripts.
	static GameObject Part(string name, float x, float y, Transform parent, params Type[] scripts)
	{
		GameObject go = new GameObject(name, typeof(BoxCollider));
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(50, 50, 1);
		go.transform.parent = parent;
		foreach (Type type in scripts)
		{
			go.AddComponent(type);
		}
		return go;
	}

	static T Make<T>(string name, params object[] fieldsAndValues) where T : Component
	{
		T script = new GameObject(name).AddComponent<T>();
		Set(script, fieldsAndValues);
		return script;
	}

	static void Set(object target, params object[] fieldsAndValues)
	{
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			TitleScene.Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		}
	}

	// The start scene with the hint meter puzzles report to (a game prefab), then what build makes.
	static void Play(System.Action build)
	{
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Make<HintStatus>("HintStatus", "m_longHintOption", ScriptableObject.CreateInstance<OptionBool>());
			build();
		});
	}

	static void Tap(GameObject go, float settle = 0.5f)
	{
		Game.Tap(go);
		EngineHost.Run(settle);
	}

	[Fact]
	public void G21_SymbolOrb_StoppingOnEachGoalRunsItsQueueThenCompletes()
	{
		StateBool sun = Bool("sun"), moon = Bool("moon"), done = Bool("done");
		SymbolOrb orb = null;
		GameObject left = null, right = null, up = null;
		Play(delegate
		{
			orb = Make<SymbolOrb>("Orb", "m_countX", 4, "m_countY", 3, "m_symbolSize", new Vector2(90, 30), "m_lowLeft", new Vector2(0, 30),
				"m_baseTurnSpeed", 90f, "m_turnAccel", 360f, "m_goalVars", new[] { sun, moon }, "m_goalX", new[] { 1, 3 }, "m_goalY", new[] { 0, 1 },
				"m_goalActionQueues", new[] { Sets(sun), Sets(moon) }, "m_actionQueueOnCompleted", Sets(done));
			left = Part("Left", -200, 0, null, typeof(SymbolOrbButton));
			right = Part("Right", 200, 0, null, typeof(SymbolOrbButton));
			up = Part("Up", 0, 200, null, typeof(SymbolOrbButton));
			Set(left.GetComponent<SymbolOrbButton>(), "m_orb", orb, "m_moveX", -1);
			Set(right.GetComponent<SymbolOrbButton>(), "m_orb", orb, "m_moveX", 1);
			Set(up.GetComponent<SymbolOrbButton>(), "m_orb", orb, "m_moveY", 1);
		});
		Tap(right, 3f);
		Assert.True(sun.Value);
		Assert.False(moon.Value);
		Tap(left);
		Tap(left);
		Tap(up, 3f);
		Assert.True(moon.Value);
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
		Tap(right);
		Tap(go);
		Assert.True(error.Value);
		Assert.Equal("0", x.text);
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
			int[] types = { 0, 0, 2, 1, 1, 0, 2, 2, 1 };
			Set(hexes, "m_shards", types.Select((t, i) => Make<ThreeHexShard>("Shard" + i, "m_shardType", t)).ToArray());
			rotator = Part("Rotator", 0, 0, null, typeof(ThreeHexRotate));
			Set(rotator.GetComponent<ThreeHexRotate>(), "m_puzzle", hexes, "m_rotates", new[] { 2, 5, 8 });
		});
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
		UnityEngine.Random.seed = 24;
		Play(delegate
		{
			board = Make<TileRotatePuzzle>("Board", "m_actionQueueOnCompleted", Sets(done));
			Meta(board.gameObject, done);
			symmetric = Part("Symmetric", 100, 0, board.transform, typeof(TileRotateSymmetricTile));
			linked = Part("Linked", -100, 0, board.transform, typeof(TileRotateTile));
			Set(symmetric.GetComponent<TileRotateTile>(), "m_alsoRotate", new TileRotateTile[0]);
			Set(linked.GetComponent<TileRotateTile>(), "m_alsoRotate", new[] { symmetric.GetComponent<TileRotateTile>() });
		});
		Func<GameObject, int> turns = tile => Mathf.RoundToInt(tile.transform.eulerAngles.z / 90) % 4;
		int before = turns(symmetric);
		Tap(linked);
		Assert.Equal((before + 1) % 4, turns(symmetric));
		while (turns(linked) != 0)
		{
			Assert.False(done.Value);
			Tap(linked);
		}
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
			SpriteUV[] sprites = { ScriptableObject.CreateInstance<SpriteUV>(), ScriptableObject.CreateInstance<SpriteUV>(), ScriptableObject.CreateInstance<SpriteUV>() };
			lab = Make<WolfMGPuzzle>("Lab", "m_actionQueueOnCompleted", Sets(done));
			Meta(lab.gameObject, done);
			flask = Part("Flask", -100, 0, lab.transform, typeof(Sprite), typeof(WolfMGPart));
			burner = Part("Burner", 100, 0, lab.transform, typeof(Sprite), typeof(WolfMGPart));
			Set(burner.GetComponent<WolfMGPart>(), "m_sprites", sprites, "m_goalState", 2, "m_meddlesWith", new WolfMGPart[0]);
			Set(flask.GetComponent<WolfMGPart>(), "m_sprites", sprites, "m_goalState", 1, "m_meddlesWith", new[] { burner.GetComponent<WolfMGPart>() });
			lab.m_meddles = new[] { flask.GetComponent<WolfMGPart>(), burner.GetComponent<WolfMGPart>() };
		});
		Tap(flask);
		Assert.Equal(1, burner.GetComponent<WolfMGPart>().State);
		Assert.Same(Frames(burner)[1], burner.GetComponent<Sprite>().GetSpriteUV());
		Assert.False(done.Value);
		Tap(burner, 2f);
		Assert.True(done.Value);
		Assert.False(lab.Active);
	}

	static SpriteUV[] Frames(GameObject part)
	{
		return (SpriteUV[])typeof(WolfMGPart).GetField("m_sprites", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(part.GetComponent<WolfMGPart>());
	}

	[Fact]
	public void G26_Zodiac_ButtonsSwapNeighboursUntilAllSymbolsInOrder()
	{
		StateBool done = Bool("done");
		ZodiacPuzzle wheel = null;
		UnityEngine.Random.seed = 1;
		Play(delegate
		{
			wheel = Make<ZodiacPuzzle>("Zodiac", "m_lights", new Sprite[0], "m_actionQueueOnCompleted", Sets(done));
			Meta(wheel.gameObject, done);
			wheel.m_symbols = new ZodiacSymbol[4];
			wheel.m_buttons = new ZodiacButton[4];
			for (int i = 0; i < 4; i++)
			{
				wheel.m_symbols[i] = Part("Symbol" + i, -150 + 100 * i, 100, null, typeof(ZodiacSymbol)).GetComponent<ZodiacSymbol>();
				wheel.m_symbols[i].m_index = i;
				wheel.m_buttons[i] = Part("Button" + i, -150 + 100 * i, -100, null, typeof(Animation), typeof(ZodiacButton)).GetComponent<ZodiacButton>();
				wheel.m_buttons[i].m_index = i;
				wheel.m_buttons[i].m_glowSprite = new GameObject("Glow" + i, typeof(Sprite)).GetComponent<Sprite>();
			}
		});
		Func<int, int> at = place => wheel.m_symbols.Single(s => Vector3.Distance(s.transform.position, new Vector3(-150 + 100 * place, 100, 0)) < 1).m_index;
		EngineHost.Run(2f);
		Assert.NotEqual(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(at));
		for (int pass = 0; pass < 4; pass++)
		{
			for (int i = 0; i < 3; i++)
			{
				if (at(i) > at(i + 1))
				{
					Tap(wheel.m_buttons[i].gameObject, 2f);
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
				dots[i] = Part("Dot" + i, -200 + 200 * i, 100 * (i % 2), star.transform, typeof(ConnectDotsDot));
			}
			star.m_dots = dots.Select(d => d.GetComponent<ConnectDotsDot>()).ToArray();
			Meta(star.gameObject, done);
		});
		Tap(dots[1]);
		Assert.Empty(star.GetComponentsInChildren<LineRenderer>());
		foreach (GameObject dot in dots)
		{
			Tap(dot);
		}
		EngineHost.Run(2f);
		LineRenderer[] lines = star.GetComponentsInChildren<LineRenderer>();
		Assert.Equal(2, lines.Length);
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
			Set(dials[0].GetComponent<ComboLock3DDial>(), "GoalPosition", 2, "NumPositions", 4, "DialMoveTime", 0.2f, "PositionVar", first);
			Set(dials[1].GetComponent<ComboLock3DDial>(), "GoalPosition", 1, "NumPositions", 4, "DialMoveTime", 0.2f, "PositionVar", second);
			safe.Dials = dials.Select(d => d.GetComponent<ComboLock3DDial>()).ToArray();
		});
		Tap(dials[0]);
		Tap(dials[1]);
		Assert.False(toggle.Value);
		Tap(dials[0], 2f);
		Assert.Equal(new[] { 2, 1 }, new[] { first.Value, second.Value });
		Assert.Equal(180f, dials[0].transform.localEulerAngles.y, 1);
		Assert.True(toggle.Value);
		Assert.True(done.Value);
		Assert.False(safe.Active);
	}

	[Fact]
	public void G31_LinearComboLock_WrongCodeScramblesStripsRightCodeCompletes()
	{
		StateBool available = Bool("available"), done = Bool("done");
		available.Value = true;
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
		Tap(ups[0]);
		Assert.Equal(new[] { 1, 0 }, dials.Select(d => d.m_symbol));
		Tap(check, 0.5f);
		Assert.True(SkippableLockout.Active);
		EngineHost.Run(2f);
		Assert.False(done.Value);
		for (int i = 0; i < 2; i++)
		{
			while (dials[i].m_symbol != dials[i].m_goalSymbol)
			{
				Tap(ups[i]);
			}
		}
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
			belfry.GoalSequence = new[] { 2, 0, 1 }.Select(i => bells[i].GetComponent<BellSequenceBell>()).ToArray();
		});
		Tap(bells[2]);
		Tap(bells[1]);
		Assert.False(bells[2].GetComponent<ParticleEmitter>().emit);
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
}
