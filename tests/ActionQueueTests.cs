// The action-queue jobs (B1, B2, B4–B8, B12, B13, M4 in JOBS.md) and the fades, audio and options they rest on (C6, I1, I2, J1),
// run in the start scene that Play loads, as a scene's queues run.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test except M4 starts a fresh game under the same profile with Game.StartAs, builds its
/// objects inside the start scene through Game.Play's delegate, and then drives the clock with
/// EngineHost.Run, so each assertion depends on how much simulated time has passed.
/// </summary>
public class ActionQueueTests
{
	// A scene script that undoes itself when its queue ends, as an animation that is not kept does.
	public class Rewinder : Action, IRewindableAction
	{
		/// <summary>
		/// The list is static, so it lives across tests; every test that reads it clears it first.
		/// </summary>
		public static List<string> s_rewound = new List<string>();
		public string m_tag;

		/// <summary>
		/// The action ends at once and takes no queue time, so only its Rewind call leaves a trace.
		/// </summary>
		protected override IEnumerator _StartAction(ActionProcessor processor)
		{
			yield break;
		}

		/// <summary>
		/// For example, tag "ladder" rewound after a skip records "ladder (skipped)", which is what
		/// the MoveToNode test expects.
		/// </summary>
		public void Rewind(bool skipped)
		{
			s_rewound.Add(m_tag + (skipped ? " (skipped)" : ""));
		}
	}

	/// <summary>
	/// The name is the key the profile file saves, as in the "door open=True" line that B1 reads
	/// back.
	/// </summary>
	static StateBool Bool(string name)
	{
		StateBool variable = ScriptableObject.CreateInstance<StateBool>();
		variable.name = name;
		return variable;
	}

	/// <summary>
	/// Playing and the I2 counter find sources by this name, so every clip in a test gets a
	/// distinct one.
	/// </summary>
	static AudioClip Clip(string name, float length)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	/// <summary>
	/// Arguments alternate field name and value, for example ("m_tag", "first"); an odd count makes
	/// fieldsAndValues[i + 1] go past the end of the array and throw.
	/// </summary>
	static T Act<T>(params object[] fieldsAndValues) where T : Component
	{
		T action = new GameObject(typeof(T).Name).AddComponent<T>();
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			TitleScene.Set(action, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		}
		return action;
	}

	// A launcher whose MetaState has a single state, launching queue in it.
	static PromptableLauncher Launcher(ActionQueue queue)
	{
		// The launcher holds one LaunchInfo, so prompting it can only run this queue.
		PromptableLauncher launcher = Act<PromptableLauncher>("m_queues", new[] { new LaunchInfo { actionQueue = queue } });
		launcher.gameObject.AddComponent<MetaState>();
		return launcher;
	}

	/// <summary>
	/// The setter gets only its variable, and the tests expect the action to leave that variable
	/// true; a nonzero crossfade also makes the action last that long, which the tests use as a
	/// timed pause between actions.
	/// </summary>
	static SetStateVarsAction SetTrue(StateBool variable, float crossfade = 0f)
	{
		StateVariableSetter setter = new StateVariableSetter();
		setter.m_bool = variable;
		return Act<SetStateVarsAction>("m_sets", new[] { setter }, "m_crossfadeTime", crossfade);
	}

	/// <summary>
	/// Actions run in array order, and the processor that runs the queue is expected to appear as a
	/// GameObject named "&lt;name&gt; Processor".
	/// </summary>
	static ActionQueue Queue(string name, bool requiresLock, params ActionQueueElement[] actions)
	{
		ActionQueue queue = new GameObject(name).AddComponent<ActionQueue>();
		queue.m_actions = actions;
		queue.m_requiresProfileLock = requiresLock;
		return queue;
	}

	// A node scene: its Node, then what build adds.
	static void Scene(string name, System.Action<Node> build = null)
	{
		// The builder runs when the scene loads; the Node is created before build runs, so build
		// can set its fields such as m_saveOnArrival or m_firstResponder.
		EngineHost.RegisterScene(name, delegate
		{
			Node node = new GameObject("Node").AddComponent<Node>();
			if (build != null)
			{
				build(node);
			}
		});
	}

	static string[] Saved()
	{
		// This reads the file on disk, so it shows only what has been saved, not the current
		// in-memory values; B1 uses the difference to tell setting apart from saving.
		return File.ReadAllLines(Path.Combine(Game.ProfileFolder("Alice"), "profile.txt"));
	}

	static AudioSource Playing(string clip)
	{
		// Gives null when no playing source has that clip, and only the first match when several
		// do; I2 counts matches instead so that duplicates show up.
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().FirstOrDefault(s => s.clip != null && s.clip.name == clip && s.isPlaying);
	}

	static ActionBranch Branch(OptionBool option, ActionQueueElement ifTrue, ActionQueueElement ifFalse)
	{
		// M4 passes a null option here to build a branch with an empty option slot.
		ActionBranch branch = Act<ActionBranch>("m_option", option);
		branch.m_trueList.Add(ifTrue);
		branch.m_falseList.Add(ifFalse);
		return branch;
	}

	[Fact]
	public void B1_RunQueue_LocksOutBranchesRewindsAndSaves()
	{
		// lamp is set true below and stove keeps its default; the expected warm false, cold true
		// shows that the default reads as false.
		StateBool door = Bool("door open"), lit = Bool("lamp lit"), dark = Bool("lamp dark"), warm = Bool("warm"), cold = Bool("cold");
		OptionBool lamp = ScriptableObject.CreateInstance<OptionBool>(), stove = ScriptableObject.CreateInstance<OptionBool>();
		lamp.Value = true;
		Rewinder.s_rewound.Clear();
		ActionQueue queue = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// The 1 s crossfade on door splits the run: the first 0.5 s lands inside it, before
			// either branch has run.
			queue = Queue("Intro", true, Act<Rewinder>("m_tag", "first"), Act<CommentAction>(), SetTrue(door, 1f),
				Branch(lamp, SetTrue(lit), SetTrue(dark)), Branch(stove, SetTrue(warm), SetTrue(cold)), Act<Rewinder>("m_tag", "second"));
			// Both flags are set, so the test expects the lockout to be active and the skip button
			// to show while the queue runs.
			queue.m_lockout = queue.m_skippable = true;
		});
		// At 0.5 s the door is set but lit is not yet, the processor still exists, and nothing has
		// been written to the profile file.
		queue.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.NotNull(GameObject.Find("Intro Processor"));
		Assert.True(SkippableLockout.Active);
		Assert.True(SkipButton.m_instance.renderer.enabled);
		Assert.True(door.Value);
		Assert.False(lit.Value);
		Assert.DoesNotContain("door open=True", Saved());

		// At 1.5 s the crossfade is over; lamp true selects lit and stove false selects cold, and
		// the rewinds run last-first ("second" before "first") when the queue ends.
		EngineHost.Run(1f);
		Assert.Equal(new[] { true, false, false, true }, new[] { lit, dark, warm, cold }.Select(v => v.Value));
		Assert.Equal(new[] { "second", "first" }, Rewinder.s_rewound);
		Assert.Null(GameObject.Find("Intro Processor"));
		Assert.False(SkippableLockout.Active);
		Assert.False(SkipButton.m_instance.renderer.enabled);
		Assert.Contains("door open=True", Saved());
		// A clean run must log neither warnings nor errors.
		Assert.DoesNotContain(EngineHost.LogLines, l => l.StartsWith("Warning") || l.StartsWith("Error"));
	}

	[Fact]
	public void B1_ProfileLock_NeededActionAbortsWithoutItConsumingActionClearsIt()
	{
		StateBool a = Bool("a"), b = Bool("b"), c = Bool("c");
		ActionQueue unlocked = null, consuming = null, second = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// Unlocked needs no lock but its set action does; Consuming sets b over 0.5 s and then
			// launches a path that does not exist; Second needs the lock while Consuming holds it.
			unlocked = Queue("Unlocked", false, SetTrue(a));
			consuming = Queue("Consuming", true, SetTrue(b, 0.5f), Act<LaunchActionByPathAction>("m_actionQueuePath", "Nowhere"), SetTrue(c));
			second = Queue("Second", true, SetTrue(c));
		});
		unlocked.StartActionQueue();
		consuming.StartActionQueue();
		second.StartActionQueue();
		EngineHost.Run(1f);
		// a stays false because Unlocked stops at once, b is true because Consuming set it before
		// its failed launch, and c is false because neither of the queues that set it got that
		// far.
		Assert.Equal(new[] { false, true, false }, new[] { a, b, c }.Select(v => v.Value));
		// The second word of each termination line is the queue's name; Unlocked and Second stop
		// straight away, and Consuming stops only after its 0.5 s set action.
		Assert.Equal(new[] { "Unlocked", "Second", "Consuming" }, EngineHost.LogLines.Where(l => l.EndsWith("without a profile lock. Processor terminating.")).Select(l => l.Split(' ')[1]));
		Assert.Contains("Error: No AQ found at \"Nowhere\"", EngineHost.LogLines);
		// b was set in memory but never written to the profile file.
		Assert.DoesNotContain("b=True", Saved());
		Assert.Empty(Object.FindObjectsOfType(typeof(ActionProcessor)));
		Assert.NotNull(ProfileLock.Get());
	}

	[Fact]
	public void B2_SkipButton_SkipsTheQueueUntilBreakSkip()
	{
		StateBool started = Bool("started"), skipped = Bool("skipped"), resumed = Bool("resumed"), after = Bool("after");
		ActionQueue queue = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// The 10 s crossfade on started gives the tap something to cut short; skipping runs up
			// to BreakSkipAction, and resumed's 1 s crossfade then runs in normal time.
			queue = Queue("Cutscene", true, SetTrue(started, 10f), SetTrue(skipped, 5f), Act<BreakSkipAction>(), SetTrue(resumed, 1f), SetTrue(after));
			queue.m_skippable = true;
		});
		GameObject button = SkipButton.m_instance.gameObject;
		// With no skippable queue running, the tap must leave the button on the IgnoreRaycast
		// layer.
		Game.Tap(button);
		Assert.Equal(Layer.IgnoreRaycast, button.layer);
		queue.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.Equal(Layer.Default, button.layer);
		Assert.False(skipped.Value);

		// Within 0.2 s of the tap, skipped and resumed are set, but after still waits on resumed's
		// 1 s crossfade, which runs after the break in normal time.
		Game.Tap(button);
		EngineHost.Run(0.2f);
		Assert.True(skipped.Value);
		Assert.True(resumed.Value);
		Assert.False(after.Value);
		EngineHost.Run(1f);
		Assert.True(after.Value);
		Assert.Equal(Layer.IgnoreRaycast, button.layer);
		Assert.False(button.renderer.enabled);
	}

	[Fact]
	public void B2_SkippableLockout_CountsOverlappingQueues()
	{
		ActionQueue shorter = null, longer = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			shorter = Queue("Short", true, SetTrue(Bool("a"), 0.5f));
			longer = Queue("Long", false, Act<PlaySoundAction>("m_soundClip", Clip("hum", 1f), "m_wait", true));
			shorter.m_lockout = shorter.m_skippable = longer.m_lockout = longer.m_skippable = true;
			// This object has no MeshFilter, so its BoxCollider keeps size one and the scale makes
			// it a 500×500×1 box around the origin, which holds the hovered point (100,100,0) and
			// catches the ray once the blocker stops taking raycasts.
			new GameObject("Behind", typeof(BoxCollider)).transform.localScale = new Vector3(500, 500, 1);
		});
		// The blocker is the lockout's own GameObject, and its layer flips between Default and
		// IgnoreRaycast.
		GameObject blocker = ((SkippableLockout)Object.FindObjectsOfType(typeof(SkippableLockout))[0]).gameObject;
		shorter.StartActionQueue();
		longer.StartActionQueue();
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(100, 100, 0)), false);
		// At 0.25 s both queues run, so the count is 2 and the hover lands on the blocker.
		EngineHost.Run(0.25f);
		Assert.Equal(2, SkippableLockout.Count);
		Assert.Equal(Layer.Default, blocker.layer);
		Assert.Same(blocker, HybridInput.LastHovered);
		// At 0.75 s the 0.5 s queue has ended, so one queue each is still counted as a lockout and
		// as skippable, and the skip button stays visible.
		EngineHost.Run(0.5f);
		Assert.Equal(1, SkippableLockout.Count);
		Assert.Equal(1, SkipManager.SkippableCount);
		Assert.True(SkipButton.m_instance.renderer.enabled);
		// At 1.25 s the 1 s sound has ended, so the lockout ends and the hover falls through to
		// "Behind"; the end time is expected within the last 0.5 s, which fits the sound ending at
		// about 1 s.
		EngineHost.Run(0.5f);
		Assert.False(SkippableLockout.Active);
		Assert.Equal(Layer.IgnoreRaycast, blocker.layer);
		Assert.Equal("Behind", HybridInput.LastHovered.name);
		Assert.False(SkipButton.m_instance.renderer.enabled);
		Assert.InRange(SkippableLockout.LastLockoutEndTime, Time.time - 0.5f, Time.time);
	}

	[Fact]
	public void B4_LaunchQueue_ChildQueuesRunInTurnWithTheLock()
	{
		StateBool a = Bool("a"), b = Bool("b"), c = Bool("c");
		ActionQueue queue = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// The chain runs Q, then QA, which sets a over 0.5 s and launches QB by path, then QB,
			// which sets b and prompts the launcher, then QC, which sets c; QB sits under "Cellar"
			// so that the path "Cellar/QB" finds it.
			PromptableLauncher launcher = Launcher(Queue("QC", true, SetTrue(c)));
			ActionQueue qb = Queue("QB", false, SetTrue(b), Act<PromptLauncherAction>("m_launcherToPrompt", launcher));
			qb.transform.parent = new GameObject("Cellar").transform;
			ActionQueue qa = Queue("QA", true, SetTrue(a, 0.5f), Act<LaunchActionByPathAction>("m_actionQueuePath", "Cellar/QB"));
			queue = Queue("Q", true, Act<LaunchActionAction>("m_actionQueueToLaunch", qa));
		});
		queue.StartActionQueue();
		// At 0.25 s QA is still inside its crossfade, and the Q processor is still alive alongside
		// QA's.
		EngineHost.Run(0.25f);
		Assert.True(a.Value);
		Assert.False(b.Value);
		Assert.NotNull(GameObject.Find("Q Processor"));
		Assert.NotNull(GameObject.Find("QA Processor"));
		// By 0.75 s every queue is done, every processor is gone, c is in the profile file and the
		// lock is still held.
		EngineHost.Run(0.5f);
		Assert.True(b.Value);
		Assert.True(c.Value);
		Assert.Empty(Object.FindObjectsOfType(typeof(ActionProcessor)));
		Assert.Contains("c=True", Saved());
		Assert.NotNull(ProfileLock.Get());
	}

	[Fact]
	public void B5_SetStateVars_SetsByModeCrossfadesAndSaves()
	{
		StateBool open = Bool("door open"), locked = Bool("door locked");
		StateInt keys = ScriptableObject.CreateInstance<StateInt>(), visits = ScriptableObject.CreateInstance<StateInt>();
		keys.name = "keys";
		visits.name = "visits";
		// keys starts from its default and visits from 9; the expected keys=3 comes from +2 then
		// +1 over a start of 0, and visits=5 is set outright, replacing 9.
		locked.Value = true;
		visits.Value = 9;
		ActionQueue queue = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			SetStateVarsAction set = Act<SetStateVarsAction>("m_crossfadeTime", 0.5f, "m_sets", new[]
			{
				new StateVariableSetter { m_bool = open, m_boolMode = SetBoolMode.SetTrue, m_int = keys, m_intMode = SetIntMode.Increment, m_intValue = 2 },
				new StateVariableSetter { m_bool = locked, m_boolMode = SetBoolMode.SetFalse, m_int = visits, m_intMode = SetIntMode.Set, m_intValue = 5 },
				new StateVariableSetter { m_int = keys, m_intMode = SetIntMode.Increment, m_intValue = 1 }
			});
			queue = Queue("Unlock", true, set, Act<SaveAction>());
		});
		queue.StartActionQueue();
		// Halfway through the 0.5 s crossfade, Appearance reports that crossfade time and nothing
		// has been saved yet.
		EngineHost.Run(0.25f);
		Assert.Equal(0.5f, Appearance.CrossfadeTime);
		Assert.DoesNotContain("door open=True", Saved());
		EngineHost.Run(0.5f);
		Assert.Equal(0f, Appearance.CrossfadeTime);
		// The expected lines are in alphabetical order by name, and Where keeps the file's order,
		// so the file has to list them that way.
		Assert.Equal(new[] { "door locked=False", "door open=True", "keys=3", "visits=5" }, Saved().Where(l => l.StartsWith("door") || l.StartsWith("keys") || l.StartsWith("visits")));
		// The expected save has to happen without the processor's "finished, saving profile" log
		// line.
		Assert.DoesNotContain("Unlock Processor finished, saving profile.", EngineHost.LogLines);
		Assert.NotNull(ProfileLock.Get());
	}

	[Fact]
	public void B6_SaveAndMove_LoadsAdditiveThenSavesAndMovesWithItsSound()
	{
		StateBool found = Bool("map found");
		ActionQueue queue = null;
		Game.StartAs("Alice");
		EngineHost.RegisterScene("Annex", delegate { new GameObject("Annex Marker"); });
		// The destination node turns off saving on arrival.
		Scene("Cellar", node => node.m_saveOnArrival = false);
		Game.Play(delegate
		{
			// One 3 s wolf clip, chosen below through m_useStandardSFX with TransitionType.WOLF.
			Act<TransitionSounds>("m_wolfSounds", new[] { Clip("howl", 3f) });
			queue = Queue("Leave", true, Act<LoadLevelAdditiveAsyncAction>("m_levelName", "Annex"), SetTrue(found),
				Act<SaveAndMoveAction>("m_nodeName", "Cellar", "m_useStandardSFX", true, "m_soundSet", TransitionType.WOLF));
		});
		queue.StartActionQueue();
		// At 0.2 s the annex has loaded additively, the start scene is still the loaded level, the
		// flag has been saved and the howl has begun.
		EngineHost.Run(0.2f);
		Assert.NotNull(GameObject.Find("Annex Marker"));
		Assert.Equal(TitleScene.kStartScene, Application.loadedLevelName);
		Assert.Contains("map found=True", Saved());
		Assert.NotNull(Playing("howl"));

		// After the move the 3 s howl still plays, so it carries over the level load.
		EngineHost.Run(1f);
		Assert.Equal("Cellar", Application.loadedLevelName);
		Assert.NotNull(Playing("howl"));
		Assert.NotNull(ProfileLock.Get());
	}

	[Fact]
	public void B6_MoveToNode_SkippedQueueTakesTheAltNodeWhoseFirstResponderMovesOn()
	{
		ActionQueue queue = null;
		Rewinder.s_rewound.Clear();
		Game.StartAs("Alice");
		Scene("Cellar");
		// Arriving in the attic prompts a queue that moves on to the cellar with a white-out.
		Scene("Attic", node => node.m_firstResponder = Launcher(
			Queue("Arrive", true, Act<MoveToNodeAction>("m_nodeName", "Cellar", "m_whiteOut", true))));
		Game.Play(delegate
		{
			// The 5 s pause is where the skip lands; unskipped, the last action would go to
			// Cellar, but skipped it goes to Attic, without a fade.
			queue = Queue("Climb", true, Act<Rewinder>("m_tag", "ladder"), SetTrue(Bool("climbing"), 5f),
				Act<MoveToNodeAltSkipAction>("m_nodeName", "Cellar", "m_altNodeName", "Attic", "m_noFade", true));
			queue.m_skippable = true;
		});
		queue.StartActionQueue();
		EngineHost.Run(0.5f);
		// The skip comes 0.5 s in, inside the 5 s pause.
		SkipManager.TriggerSkip();
		EngineHost.Run(0.2f);
		Assert.Equal("Attic", Application.loadedLevelName);
		Assert.Equal(new[] { "ladder (skipped)" }, Rewinder.s_rewound);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(FullscreenFader.Visible);
		// The fader's green channel is 1, which rules out black; this is the white-out from the
		// attic's queue.
		Assert.Equal(1f, Fader().color.g);

		EngineHost.Run(1f);
		Assert.Equal("Cellar", Application.loadedLevelName);
		Assert.NotNull(ProfileLock.Get());
	}

	[Fact]
	public void B7_Paywall_WithoutFullVersionShowsTheUpsellScene()
	{
		OptionBool full = ScriptableObject.CreateInstance<OptionBool>();
		ActionQueue queue = null;
		Game.StartAs("Alice");
		Scene(UpsellScreen.SceneName);
		Scene("Chapter 2");
		Game.Play(delegate
		{
			// full keeps its default, which the test expects to read as false, so the first run
			// fails the paywall.
			queue = Queue("Freemium End", true, Act<MoveToNodeThroughPaywallAction>("m_fullVersionOption", full, "m_successNodeName", "Chapter 2", "m_failureNodeName", TitleScene.kStartScene));
		});
		queue.StartActionQueue();
		EngineHost.Run(1f);
		Assert.Equal(UpsellScreen.SceneName, Application.loadedLevelName);
		Assert.Contains("BFGLib: LogPurchasePayWallShown Freemium Content Finished", EngineHost.LogLines);
		Assert.False(full.Value);
		// Leaving the upsell scene goes to the failure node and leaves the option false.
		UpsellScreen.Leave();
		EngineHost.Run(1f);
		Assert.Equal(TitleScene.kStartScene, Application.loadedLevelName);
		Assert.False(full.Value);

		full.Value = true;
		queue.StartActionQueue();
		EngineHost.Run(1f);
		Assert.Equal("Chapter 2", Application.loadedLevelName);
		// The second run, with full set true, goes to Chapter 2 and must log no second paywall
		// line.
		Assert.Single(EngineHost.LogLines, l => l.Contains("LogPurchasePayWallShown"));
	}

	[Fact]
	public void B8_PlaySound_SkipFadesDyingSoundsLevelLoadStopsSceneSounds()
	{
		ActionQueue queue = null;
		Game.StartAs("Alice");
		Scene("Cellar");
		Game.Play(delegate
		{
			// drip opts out of playing across level loads; the random action has a single clip, so
			// it must pick creak; speech waits and dies when the queue is skipped.
			queue = Queue("Sounds", false, Act<PlaySoundAction>("m_soundClip", Clip("door", 5f)),
				Act<PlaySoundAction>("m_soundClip", Clip("drip", 5f), "m_continueOverLevelLoad", false),
				Act<PlayRandomSoundAction>("SoundClips", new[] { Clip("creak", 5f) }),
				Act<PlaySoundAction>("m_soundClip", Clip("speech", 10f), "m_wait", true, "m_dieIfQueueSkipped", true));
			queue.m_skippable = true;
		});
		queue.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.All(new[] { "door", "drip", "creak", "speech" }, clip => Assert.NotNull(Playing(clip)));
		AudioSource speech = Playing("speech");

		SkipManager.TriggerSkip();
		EngineHost.Run(0.1f);
		// 0.1 s after the skip the speech is fading, with volume strictly between 0.01 and 0.99;
		// by 0.3 s it has stopped, while the other three play on.
		Assert.InRange(speech.volume, 0.01f, 0.99f);
		EngineHost.Run(0.2f);
		Assert.False(speech.isPlaying);
		Assert.All(new[] { "door", "drip", "creak" }, clip => Assert.NotNull(Playing(clip)));

		// Loading a level keeps door but stops drip, because drip set m_continueOverLevelLoad
		// false.
		Application.LoadLevel("Cellar");
		EngineHost.Frame();
		Assert.NotNull(Playing("door"));
		Assert.Null(Playing("drip"));
	}

	static SubtitledAudio Line(string text, float start, float end, AudioClip voice)
	{
		SubtitledAudio audio = ScriptableObject.CreateInstance<SubtitledAudio>();
		// Start and end times are seconds from when the subtitle starts; a null voice gives a
		// timed line with no audio.
		audio.lines = new[] { new SubtitleLine { speaker = "Brina", startTime = start, endTime = end, text = text } };
		audio.audioClip = voice;
		return audio;
	}

	// The HUD's subtitle display, as the in-game prefabs hold it; returns its backing, whose alpha is half the line's.
	static Material SubtitleDisplay()
	{
		GameObject backing = new GameObject("Backing", typeof(MeshRenderer));
		Act<Subtitles>("m_subtitleBacking", backing, "m_subtitleTransitionTime", 0.2f, "guiskin", ScriptableObject.CreateInstance<GUISkin>(),
			"m_subtitleTextRect", new Rect(0, 600, 1024, 100), "m_characters", new SubtitleCharacter[0]);
		return backing.renderer.material;
	}

	[Fact]
	public void B8_SubtitleAction_AnnoyingLineIsNotRepeatedWithinEightSeconds()
	{
		ActionQueue nag = null, random = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			SubtitleDisplay();
			// The nag is a 1 s line with a 1 s voice marked annoying; the random line lasts 8 s
			// and has no voice.
			nag = Queue("Nag", false, Act<SubtitleAction>("m_subtitle", Line("It is locked.", 0f, 1f, Clip("locked", 1f)), "m_annoying", true));
			random = Queue("Random", false, Act<RandomSubtitleAction>("SubtitleClips", new[] { Line("Hmm.", 0f, 8f, null) }));
		});
		nag.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.Contains("label: It is locked.", Game.Lines);
		Assert.NotNull(Playing("locked"));
		EngineHost.Run(1f);
		Assert.False(Subtitles.IsPlaying);

		// The retry at about 1.5 s comes 0.5 s after the first line ended, so it shows nothing and
		// plays nothing.
		nag.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.False(Subtitles.IsPlaying);
		Assert.Null(Playing("locked"));
		// The random line is not annoying, so it shows, alone, at about 2.0 s.
		random.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.Equal(new[] { "label: Hmm." }, Game.Lines);
		// The retry at about 8.5 s is 8.5 s after the first start but only 7.5 s after that line
		// ended at 1.0, and it is still dropped, so the window is counted from the end of the
		// line; the retry at 10.5 s, 9.5 s after, plays, by which time the 8 s random line (2.0 to
		// 10.0) has ended.
		EngineHost.Run(6f);
		nag.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.Null(Playing("locked"));
		EngineHost.Run(1.5f);
		nag.StartActionQueue();
		EngineHost.Run(0.5f);
		Assert.NotNull(Playing("locked"));
		Assert.Equal(new[] { "label: It is locked." }, Game.Lines);
	}

	[Fact]
	public void I1_Subtitles_VoiceAndTimedLinesNewerCancelsOlder()
	{
		Material backing = null;
		Game.StartAs("Alice");
		Game.Play(delegate { backing = SubtitleDisplay(); });
		SubtitledAudio talk = Line("Who goes there?", 0.5f, 1.5f, Clip("who", 3f));
		talk.lines = talk.lines.Concat(new[] { new SubtitleLine { speaker = "Guard", startTime = 2f, endTime = 3f, text = "Only me." } }).ToArray();
		Subtitles.PlaySubtitle(talk);
		// At 0.2 s the voice plays but no line has started, so the backing is still transparent.
		EngineHost.Run(0.2f);
		Assert.True(Subtitles.IsPlaying);
		Assert.NotNull(Playing("who"));
		Assert.True(backing.color.a <= 0f);
		// At 1.0 s the first line shows and the backing has reached alpha 0.5, half of a full
		// line's.
		EngineHost.Run(0.8f);
		Assert.Equal(new[] { "label: Who goes there?" }, Game.Lines);
		Assert.Equal(0.5f, backing.color.a);
		// At 2.3 s the second line has replaced the first.
		EngineHost.Run(1.3f);
		Assert.Equal(new[] { "label: Only me." }, Game.Lines);
		// A fade to black hides the subtitle text within 0.2 s.
		FullscreenFader.FadeToBlack();
		EngineHost.Run(0.2f);
		Assert.Empty(Game.Lines);
		FullscreenFader.FadeFromBlack();

		// A newer subtitle stops the older one's voice.
		Subtitles.PlaySubtitle(Line("Halt!", 0f, 2f, Clip("halt", 2f)));
		EngineHost.Run(1f);
		Assert.Equal(new[] { "label: Halt!" }, Game.Lines);
		Assert.Null(Playing("who"));
		Assert.NotNull(Playing("halt"));
		// Halting clears the line, the voice and the backing alpha within a single frame.
		Subtitles.HaltSubtitle();
		EngineHost.Frame();
		Assert.Empty(Game.Lines);
		Assert.Null(Playing("halt"));
		Assert.Equal(0f, backing.color.a);
		Assert.False(Subtitles.IsPlaying);
	}

	[Fact]
	public void B12_PlayMovie_BlankMovieEndsAtOnceAndAMovieRunsUntilSkipped()
	{
		StateBool after = Bool("after intro");
		// intro keeps its default duration, which the test name calls blank; credits runs 5 s.
		MovieTexture intro = new MovieTexture(), credits = new MovieTexture();
		intro.name = "intro";
		credits.name = "credits";
		credits.duration = 5f;
		ActionQueue opening = null, ending = null;
		Game.StartAs("Alice");
		// Resources are registered without file extensions, while the actions below name ".ogv"
		// and ".mp4" files, and the test expects those paths to resolve to these movies.
		EngineHost.RegisterResource("Movies/intro", intro);
		EngineHost.RegisterResource("Movies/credits", credits);
		Game.Play(delegate
		{
			opening = Queue("Opening", true, Act<PlayMovieAction>("m_path", "Movies/intro.ogv"), SetTrue(after));
			ending = Queue("Ending", false, Act<PlayMovieAction>("m_path", "Movies/credits.mp4"));
			ending.m_skippable = true;
		});
		opening.StartActionQueue();
		// The blank movie ends at once, so the opening queue sets after right away and no movie
		// object is left.
		EngineHost.Run(0.2f);
		Assert.True(after.Value);
		Assert.Null(GameObject.Find("Movie Object"));

		ending.StartActionQueue();
		EngineHost.Run(1f);
		GameObject movie = GameObject.Find("Movie Object");
		// The movie plane is expected at z = -2995, carrying the credits texture, with its sound
		// on an AudioSource whose clip is named credits.
		Assert.Equal(-2995f, movie.transform.position.z);
		Assert.Same(credits, movie.renderer.material.mainTexture);
		Assert.True(credits.isPlaying);
		Assert.NotNull(Playing("credits"));
		// An input release on the movie object ends the 5 s movie early, removing the object and
		// stopping both picture and sound.
		movie.SendMessage("OnInputUp");
		EngineHost.Run(0.2f);
		Assert.Null(GameObject.Find("Movie Object"));
		Assert.False(credits.isPlaying);
		Assert.Null(Playing("credits"));
	}

	[Fact]
	public void B13_TitleActionQueue_GoRunsTheTitleSceneQueue()
	{
		StateBool seen = Bool("title seen");
		Game.StartAs("Alice");
		EngineHost.RegisterScene("Title Sequence", delegate
		{
			Act<TitleActionQueue>("m_actionQueue", Queue("Title Sequence", true, SetTrue(seen)));
		});
		// The scene is loaded additively, and one frame lets its builder create the title queue
		// before Go.
		Application.LoadLevelAdditiveAsync("Title Sequence");
		EngineHost.Frame();
		TitleActionQueue.Go();
		EngineHost.Run(0.2f);
		Assert.True(seen.Value);
		Assert.Contains("title seen=True", Saved());

		// After leaving the title scene through Play, Go must log an error and run nothing.
		Game.Click("Play");
		TitleActionQueue.Go();
		Assert.Contains("Error: Not in the title scene / no instance", EngineHost.LogLines);
	}

	static Material Fader()
	{
		// Takes the first fader found; the tests read its material colour.
		return ((FullscreenFader)Object.FindObjectsOfType(typeof(FullscreenFader))[0]).renderer.material;
	}

	[Fact]
	public void C6_FullscreenFader_FadesAndANewerFadeCancelsTheOlder()
	{
		Game.StartAs("Alice");
		Assert.False(FullscreenFader.Visible);
		// The fade is partway at 0.2 s and fully black by 0.5 s.
		FullscreenFader.FadeToBlack();
		EngineHost.Run(0.2f);
		Assert.True(FullscreenFader.Visible);
		Assert.InRange(Fader().color.a, 0.1f, 0.9f);
		EngineHost.Run(0.3f);
		Assert.Equal(Color.black, Fader().color);
		FullscreenFader.FadeCustom(0.5f, 0.5f, Color.red);
		EngineHost.Run(0.6f);
		// This custom fade ends on red at alpha 0.5.
		Assert.Equal(new Color(1f, 0f, 0f, 0.5f), Fader().color);

		FullscreenFader.FadeCustom(1f, 2f, Color.white);
		EngineHost.Run(0.2f);
		// A fade from black 0.2 s into the longer white fade cancels it: the fader is hidden by
		// 0.6 s and stays hidden, at alpha 0, after the white fade's time has passed.
		FullscreenFader.FadeFromBlack();
		EngineHost.Run(0.6f);
		Assert.False(FullscreenFader.Visible);
		EngineHost.Run(2f);
		Assert.False(FullscreenFader.Visible);
		Assert.Equal(0f, Fader().color.a);
	}

	[Fact]
	public void I2_VarBGMAndVarAmbient_RequestsFollowTheState()
	{
		StateBool storm = Bool("storm"), calm = Bool("calm");
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			GameObject.Find("Node").GetComponent<Node>().m_BGM = Clip("theme", 60f);
			// State 0 has no conditions, state 1 needs storm and state 2 needs calm; each m_info
			// below holds one LinkedBool per state, and val true means that sound plays in that
			// state.
			MetaState room = Act<MetaState>("m_states", new[] { new MetaStateInfo(), new MetaStateInfo { m_conditions = new[] { new StateVariableChecker { m_bool = storm } } },
				new MetaStateInfo { m_conditions = new[] { new StateVariableChecker { m_bool = calm } } } });
			Act<VarBGM>("m_bgm", Clip("storm music", 60f), "m_info", new[] { new LinkedBool(), new LinkedBool { val = true } }).transform.parent = room.transform;
			Act<VarAmbient>("m_ambient", Clip("wind", 60f), "m_info", new[] { new LinkedBool(), new LinkedBool { val = true } }).transform.parent = room.transform;
			// rain is on in both states 1 and 2 and plays as a sound effect, which the test
			// expects to loop.
			Act<VarAmbient>("m_ambient", Clip("rain", 60f), "m_playAsSFX", true, "m_info", new[] { new LinkedBool(), new LinkedBool { val = true }, new LinkedBool { val = true } }).transform.parent = room.transform;
		});
		System.Func<string, int> playing = clip => Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Count(s => s.clip != null && s.clip.name == clip && s.isPlaying);
		// Assertions follow each Value change with no EngineHost.Run in between, so the sounds
		// must switch as soon as a variable changes.
		Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { "theme", "storm music", "wind", "rain" }.Select(playing));
		storm.Value = true;
		Assert.Equal(new[] { 0, 1, 1, 1 }, new[] { "theme", "storm music", "wind", "rain" }.Select(playing));
		Assert.True(Playing("rain").loop);
		// With storm and calm both true, the expected sounds are those of state 2 (theme and
		// rain), so the later matching state wins.
		calm.Value = true;
		Assert.Equal(new[] { 1, 0, 0, 1 }, new[] { "theme", "storm music", "wind", "rain" }.Select(playing));
		storm.Value = calm.Value = false;
		Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { "theme", "storm music", "wind", "rain" }.Select(playing));
	}

	/// <summary>
	/// Counts the option-change calls that reach it as a child of the controlled object.
	/// </summary>
	public class Gadget : MonoBehaviour, IOptionControlled
	{
		public int m_changes;

		public void OnOptionChange()
		{
			m_changes++;
		}
	}

	static OptionSet Sets(string name, OptionBool option, bool value)
	{
		OptionSet set = ScriptableObject.CreateInstance<OptionSet>();
		set.name = name;
		// One setter that gives the option the fixed value.
		set.m_setters = new[] { new OptionSetter { m_bool = option, m_value = value } };
		return set;
	}

	[Fact]
	public void J1_OptionControlled_EnabledFollowsItsOptionsThroughTheLayers()
	{
		OptionBool hints = ScriptableObject.CreateInstance<OptionBool>(), sparkle = ScriptableObject.CreateInstance<OptionBool>();
		BuildLayerOptions build = ScriptableObject.CreateInstance<BuildLayerOptions>();
		TitleScene.Set(build, "m_sets", new[] { Sets("build hints", hints, true) });
		OptionControlled controlled = null;
		Gadget gadget = null;
		// The build-layer set is registered as a resource before the game starts, so hints is
		// already true once StartAs returns.
		Game.StartAs("Alice", gui => EngineHost.RegisterResource("BuildLayerOptions", build));
		Assert.True(hints.Value);
		Game.Play(delegate
		{
			controlled = Act<OptionControlled>("m_checkers", new[] { new OptionChecker(hints), new OptionChecker(sparkle) });
			gadget = new GameObject("Gadget").AddComponent<Gadget>();
			gadget.transform.parent = controlled.transform;
		});
		// Enabled needs every checker to pass: hints alone gives false, and adding sparkle gives
		// true along with one change call.
		Assert.False(controlled.Enabled);
		sparkle.Value = true;
		Assert.True(controlled.Enabled);
		Assert.Equal(1, gadget.m_changes);

		OptionManager.Add(Sets("no hints", hints, false), OptionLayer.Profile, false);
		OptionManager.Add(Sets("global hints", hints, true), OptionLayer.Global, false);
		// The profile layer's false wins over both the global and build layers' true, and the
		// Enabled change reaches the gadget a second time.
		Assert.False(hints.Value);
		Assert.False(controlled.Enabled);
		Assert.Equal(2, gadget.m_changes);
		// Writing the value directly does not last; ReEvaluate restores the layered result, false.
		hints.Value = true;
		hints.ReEvaluate();
		Assert.False(hints.Value);
	}

	static ProfileLockRequirement Check(ActionQueueElement element, ProfileLockRequirement incoming)
	{
		// A fresh visited set for each call keeps checks from sharing what they have seen.
		return element.CheckProfileLockRequirement(incoming, new HashSet<ActionQueue>());
	}

	[Fact]
	public void M4_LockCheck_FlagsActionsAfterTheLockIsGone()
	{
		ActionQueue plain = null, outer = null, loop = null;
		ActionQueueElement set = null, prompt = null, launch = null, branch = null;
		// No profile is started here; the test only loads a scene and checks lock requirements
		// statically.
		Game.NewData();
		EngineHost.RegisterScene("Editor", delegate
		{
			ActionQueue critical = Queue("Critical", true, SetTrue(Bool("x")));
			plain = Queue("Plain", false, Act<CommentAction>(), Act<PlaySoundAction>());
			set = SetTrue(Bool("y"));
			launch = Act<LaunchActionAction>("m_actionQueueToLaunch", critical);
			outer = Queue("Outer", false, Act<CommentAction>(), launch);
			prompt = Act<PromptLauncherAction>("m_launcherToPrompt", Launcher(critical));
			loop = Queue("Loop A", false);
			// Loop A launches Loop B, which launches Loop A again; the check must still return,
			// and with nothing in the cycle needing a lock the expected answer is false.
			loop.m_actions = new[] { Act<LaunchActionAction>("m_actionQueueToLaunch", Queue("Loop B", false, Act<LaunchActionAction>("m_actionQueueToLaunch", loop))) };
			// The null option plus a SaveAction on one side only gives the branch two errors at
			// once.
			branch = Branch(null, Act<SaveAction>(), Act<CommentAction>());
		});
		EngineHost.LoadScene("Editor");
		Assert.False(plain.RecursiveRequiresProfileLock(ProfileLockRequirement.None, new HashSet<ActionQueue>()));
		Assert.True(outer.RecursiveRequiresProfileLock(ProfileLockRequirement.None, new HashSet<ActionQueue>()));
		Assert.False(loop.RecursiveRequiresProfileLock(ProfileLockRequirement.None, new HashSet<ActionQueue>()));

		// Launching a queue that needs the lock, while the lock is held, consumes it without
		// error.
		Assert.Equal(ProfileLockRequirement.Consumes, Check(launch, ProfileLockRequirement.Requires));
		Assert.False(launch.ErrorDetected);
		// A set action after the lock is consumed still reports Requires, but records the "lock is
		// removed" error.
		Assert.Equal(ProfileLockRequirement.Requires, Check(set, ProfileLockRequirement.Consumes));
		Assert.Equal("Cannot perform action \"Set State Vars\", lock is removed by a prior action\n", set.ErrorText);
		// Prompting a launcher after consumption reports a criticality error instead.
		Assert.Equal(ProfileLockRequirement.Consumes, Check(prompt, ProfileLockRequirement.Consumes));
		Assert.True(prompt.ErrorDetected);
		Assert.Equal("Cannot perform action \"Prompt Launcher\", criticality is removed by a prior action\n", prompt.ErrorText);

		Assert.Equal(ProfileLockRequirement.Consumes, Check(branch, ProfileLockRequirement.None));
		Assert.Equal(ProfileLockRequirement.Consumes, branch.LockRequirement);
		Assert.True(branch.ErrorDetected);
		// The two error messages are joined, each ending in a newline, in the order the branch
		// checks them.
		Assert.Equal("Action Branch has if-true actions and an empty option slot\nBoth branches of Action Branch must consume profile lock if either branch does\n", branch.ErrorText);
	}
}
