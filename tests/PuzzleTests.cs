// The puzzle jobs E3 and G1–G6 in JOBS.md: each puzzle built in the start scene as a level holds it, solved by taps as a
// player does, completing through its completion queue.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
	// Play into the start scene holding the HUD's hint meter, the fanfare, and what build adds.
	static void Scene(System.Action build)
	{
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			GameObject hud = new GameObject("HUD");
			TitleScene.Set(hud.AddComponent<HintStatus>(), "m_longHintOption", ScriptableObject.CreateInstance<OptionBool>());
			hud.AddComponent<CompletionFanfare>().m_duration = 0.5f;
			build();
		});
	}

	// The puzzle's completion queue; the returned bool turns true when it runs.
	static StateBool OnCompleted(PuzzleBase puzzle)
	{
		StateBool done = ScriptableObject.CreateInstance<StateBool>();
		done.name = puzzle.name + " done";
		StateVariableSetter setter = new StateVariableSetter();
		setter.m_bool = done;
		SetStateVarsAction set = new GameObject("Set done").AddComponent<SetStateVarsAction>();
		set.m_sets = new[] { setter };
		ActionQueue queue = new GameObject(puzzle.name + " completed").AddComponent<ActionQueue>();
		queue.m_actions = new ActionQueueElement[] { set };
		queue.m_requiresProfileLock = true;
		puzzle.m_actionQueueOnCompleted = queue;
		return done;
	}

	// A clickable object at (x, y), a 50-unit square, under parent.
	static T Piece<T>(string name, float x, float y, GameObject parent, params Type[] more) where T : Component
	{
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
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// The location's meta-states: 1 zoomed in on the puzzle, 2 once solved.
	static void ZoomedIn(GameObject go, StateBool solved)
	{
		StateVariableChecker check = new StateVariableChecker();
		check.m_bool = solved;
		MetaStateInfo done = new MetaStateInfo();
		done.m_conditions = new[] { check };
		go.AddComponent<MetaState>().m_states = new[] { new MetaStateInfo(), new MetaStateInfo(), done };
	}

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
		Scene(delegate
		{
			GameObject board = new GameObject("Lights");
			puzzle = board.AddComponent<LightsOutPuzzle>();
			ZoomedIn(board, done = OnCompleted(puzzle));
			puzzle.m_secondsToSkip = 5f;
			buttons = new[] { Piece<LightsOutButton>("A", -100, 0, board, typeof(Sprite)), Piece<LightsOutButton>("B", 100, 0, board, typeof(Sprite)) };
			buttons[0].ConnectedButtons = buttons[1].ConnectedButtons = new LightsOutButton[0];
			puzzle.Buttons = buttons;
		});
		EngineHost.Run(1f);
		Assert.Same(puzzle, HintStatus.RegisteredHintUser);
		Assert.Equal(HintMode.CANTSKIP, HintStatus.DetectCurrentMode());
		HintStatus.PressedHintButton();
		EngineHost.Run(1f);
		Assert.False(done.Value);
		Assert.False(buttons[0].On);

		EngineHost.Run(3.5f);
		Assert.Equal(1f, HintStatus.Fullness);
		Assert.Equal(HintMode.SKIP, HintStatus.DetectCurrentMode());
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
		Scene(delegate
		{
			GameObject board = new GameObject("Lights");
			puzzle = board.AddComponent<LightsOutPuzzle>();
			ZoomedIn(board, done = OnCompleted(puzzle));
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
		Scene(delegate
		{
			GameObject obelisk = new GameObject("Obelisk", typeof(Animation));
			obelisk.animation.playAutomatically = false;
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
		if (rings.All(r => r.Position == 1))
		{
			Game.Tap(rings[0].gameObject);
			EngineHost.Run(0.5f);
		}
		foreach (ObeliskRing ring in rings)
		{
			while (ring.Position != 1)
			{
				Game.Tap(ring.gameObject);
				EngineHost.Run(0.3f);
			}
		}
		Assert.All(rings, r => Assert.True(Vector3.Distance(Vector3.right, r.transform.forward) < 0.01f));
		Assert.True(puzzle.animation.IsPlaying("Ziggurat"));
		AssertCompleted(puzzle, done);
	}

	static T Var<T>(string name) where T : ScriptableObject
	{
		T variable = ScriptableObject.CreateInstance<T>();
		variable.name = name;
		return variable;
	}

	static void TapAndWait(Component piece, float seconds = 0.5f)
	{
		Game.Tap(piece.gameObject);
		EngineHost.Run(seconds);
	}

	[Fact]
	public void G2_MoonPhase_PiecesShiftAndTurnUntilEachSitsOnItsOuterSlot()
	{
		MoonPhasePuzzle puzzle = null;
		MoonPhasePiece[] pieces = null;
		StateBool done = null;
		StateString state = Var<StateString>("moon");
		state.Value = "3010";
		Scene(delegate
		{
			puzzle = Piece<MoonPhasePuzzle>("Moon", 0, 0, null);
			puzzle.transform.localScale = new Vector3(40, 40, 1);
			ZoomedIn(puzzle.gameObject, done = OnCompleted(puzzle));
			puzzle.Slots = 4;
			puzzle.InternalRadius = 100;
			puzzle.ExternalRadius = 200;
			puzzle.TurnTime = puzzle.ShiftTime = puzzle.FailedTime = 0.2f;
			puzzle.StateVar = state;
			pieces = new[] { Piece<MoonPhasePiece>("Crescent", 0, 0, null), Piece<MoonPhasePiece>("Full", 0, 0, null) };
			pieces[1].ID = 1;
			puzzle.Pieces = pieces;
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		Near(new Vector3(0, -200, 0), pieces[0]);
		TapAndWait(pieces[0]);
		Assert.Equal("3110", state.Value);
		TapAndWait(puzzle);
		Assert.Equal("0110", state.Value);
		Near(new Vector3(100, 0, 0), pieces[0]);
		TapAndWait(pieces[0]);
		Assert.Equal("0010", state.Value);
		Near(new Vector3(200, 0, 0), pieces[0]);
		AssertCompleted(puzzle, done);
	}

	// Slides end one frame short of their goal.
	static void Near(Vector3 expected, Component piece)
	{
		Assert.True(Vector3.Distance(expected, piece.transform.position) < 15f, piece.name + " at " + piece.transform.position);
	}

	[Fact]
	public void G4_Piano_WrongKeyRestartsTheTuneAndTheWholeTuneCompletes()
	{
		PianoPuzzle puzzle = null;
		PianoKey[] keys = null;
		StateBool done = null, open = Var<StateBool>("lid open");
		Scene(delegate
		{
			puzzle = new GameObject("Piano").AddComponent<PianoPuzzle>();
			done = OnCompleted(puzzle);
			keys = Enumerable.Range(0, 3).Select(i => Piece<PianoKey>("Key" + i, -100 + 100 * i, 0, puzzle.gameObject, typeof(Sprite))).ToArray();
			puzzle.GoalSequence = new[] { keys[0], keys[2], keys[1] };
			puzzle.ActiveVars = new[] { open };
		});
		EngineHost.Run(0.5f);
		Assert.False(puzzle.Active);
		open.Value = true;
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		foreach (int key in new[] { 0, 1, 2, 1, 0, 2 })
		{
			TapAndWait(keys[key], 1f);
			Assert.False(done.Value);
		}
		TapAndWait(keys[1]);
		AssertCompleted(puzzle, done, true);
	}

	[Fact]
	public void G5_RuneSequence_RunesReadInWordOrderSetTheCompleteVar()
	{
		RuneSequencePuzzle puzzle = null;
		RuneSequenceRune[] runes = null;
		StateBool done = null, complete = Var<StateBool>("runes read");
		Scene(delegate
		{
			puzzle = new GameObject("Runes").AddComponent<RuneSequencePuzzle>();
			done = OnCompleted(puzzle);
			runes = Enumerable.Range(0, 2).Select(i => Piece<RuneSequenceRune>("Rune" + i, -100 + 200 * i, 0, puzzle.gameObject)).ToArray();
			puzzle.Sequence = new[] { runes[1], runes[0] };
			puzzle.CorrectPrefab = new GameObject("Yes");
			puzzle.IncorrectPrefab = new GameObject("No");
			puzzle.ActiveVars = new StateBool[0];
			puzzle.CompleteVar = complete;
			puzzle.CorrectDelay = puzzle.IncorrectDelay = 0.2f;
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		TapAndWait(runes[0]);
		Assert.Single(GameObject.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == "No(Clone)"));
		TapAndWait(runes[1]);
		Assert.False(complete.Value);
		TapAndWait(runes[0]);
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
		open.Value = true;
		Scene(delegate
		{
			puzzle = new GameObject("Safe").AddComponent<SafeRingPuzzle>();
			done = OnCompleted(puzzle);
			puzzle.InitializedVar = Var<StateBool>("safe initialized");
			puzzle.LightPositions = new[] { 0 };
			lights = new[] { Piece<Sprite>("Light0", 300, 200, null), Piece<Sprite>("Light1", 300, 100, null) };
			rings = new[] { Piece<SafeRing>("Outer", -100, 0, puzzle.gameObject), Piece<SafeRing>("Inner", 100, 0, puzzle.gameObject) };
			for (int i = 0; i < 2; i++)
			{
				lights[i].m_spriteUV = lit;
				rings[i].LightOn = new[] { lights[i] };
				rings[i].Lenses = new[] { false, i == 0, i == 1, false };
				rings[i].PositionVar = positions[i];
				rings[i].ActiveVar = open;
				rings[i].RingMoveTime = 0.2f;
			}
			puzzle.Rings = rings;
		});
		EngineHost.Run(0.5f);
		Assert.True(puzzle.Active);
		TapAndWait(rings[0]);
		TapAndWait(rings[1]);
		Assert.Same(lit, lights[0].GetSpriteUV());
		Assert.Null(lights[1].GetSpriteUV());
		Assert.False(done.Value);
		TapAndWait(rings[1]);
		Assert.Equal(new[] { 1, 2 }, positions.Select(p => p.Value));
		Assert.True(lights.All(l => l.GetSpriteUV() == lit));
		AssertCompleted(puzzle, done);
	}
}
