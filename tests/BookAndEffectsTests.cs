// The book, journal and collection menus (F1–F9), animation and effects from a queue (B9, B10), language and localized
// text (H2, H3) and the ambient effects (K1–K6), built as a scene holds them and driven as the game drives them.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its objects inside a Game.Play or Scene callback, so they exist when the level
/// starts, then advances engine time with EngineHost.Run or EngineHost.Frame and asserts on the
/// result; H2 and H3 also change files or the UI culture and undo that in finally blocks.
/// </summary>
public class BookAndEffectsTests
{
	/// <summary>
	/// Creates a fresh GameObject carrying T, then sets fields from name and value pairs through
	/// TitleScene.Set; an odd-length argument list throws IndexOutOfRangeException when reading the
	/// missing value at i + 1.
	/// </summary>
	static T Act<T>(params object[] fieldsAndValues) where T : Component
	{
		T component = new GameObject(typeof(T).Name).AddComponent<T>();
		// Steps by two because even slots hold field names and odd slots hold the values assigned
		// to them.
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			TitleScene.Set(component, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		}
		return component;
	}

	/// <summary>
	/// Builds a queue on a new object named "Q"; the finished/unfinished checks below search for "Q
	/// Processor", which these tests treat as alive only while the queue is running.
	/// </summary>
	static ActionQueue Queue(params ActionQueueElement[] actions)
	{
		ActionQueue queue = new GameObject("Q").AddComponent<ActionQueue>();
		queue.m_actions = actions;
		// Asks for the profile lock only when some action writes state variables; SetTrue is the
		// only helper here that produces such an action.
		queue.m_requiresProfileLock = actions.Any(a => a is SetStateVarsAction);
		return queue;
	}

	// A scene of its own (no title, no profile), built as a level load builds it.
	static void Scene(System.Action build)
	{
		// Game.NewData runs before the scene is registered and loaded, so the build callback sees
		// empty game data; the final Frame lets the new objects run their first update before the
		// test inspects them.
		Game.NewData();
		EngineHost.RegisterScene("Glade", build);
		EngineHost.LoadScene("Glade");
		EngineHost.Frame();
	}

	static SpriteUV UV(string name)
	{
		SpriteUV uv = ScriptableObject.CreateInstance<SpriteUV>();
		uv.name = name;
		// All UVs share one 10 by 10 size, so tests tell them apart only by the name that Shown
		// reads back.
		uv.size = new Vector2(10, 10);
		return uv;
	}

	static SpriteSequence Frames(int count)
	{
		SpriteSequence sequence = ScriptableObject.CreateInstance<SpriteSequence>();
		// Frames are named f0, f1 and so on, so a frame index can be asserted as a string, e.g.
		// Frames(3) yields f0, f1, f2.
		sequence.sprites = Enumerable.Range(0, count).Select(i => UV("f" + i)).ToArray();
		return sequence;
	}

	static AnimationClip Clip(string name, float length, WrapMode wrap = WrapMode.Default)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		// WrapMode.Default unless given; ClampForever clips in these tests hold their time at the
		// clip end, which B9 relies on when it reads door["open"].time.
		clip.wrapMode = wrap;
		return clip;
	}

	static string Shown(Sprite sprite)
	{
		// Null when the sprite shows no UV, which tests use to assert a cleared screen or photo.
		return sprite.GetSpriteUV() == null ? null : sprite.GetSpriteUV().name;
	}

	static Transform Point(float x, float y)
	{
		// Only the world position is set; rotation and scale stay at identity unless a test
		// changes them afterwards.
		Transform point = new GameObject("Point").transform;
		point.position = new Vector3(x, y, 0);
		return point;
	}

	[Fact]
	public void B9_AnimateFromQueue_PlaysSpritesAndClipsThenRewindsUnkeptClips()
	{
		Animation door = null, lid = null;
		SpriteAnimation flame = null;
		AnimationQueuePlayer player = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			door = new GameObject("Door", typeof(Animation)).GetComponent<Animation>();
			lid = new GameObject("Lid", typeof(Animation)).GetComponent<Animation>();
			flame = new GameObject("Flame", typeof(SpriteAnimation)).GetComponent<SpriteAnimation>();
			player = new GameObject("Crank", typeof(AnimationQueuePlayer)).GetComponent<AnimationQueuePlayer>();
		});
		// Both clips are clamped so their time stays at 0.5 after playing, which lets the test
		// tell a rewound clip from a kept one.
		AnimationClip open = Clip("open", 0.5f, WrapMode.ClampForever), lift = Clip("lift", 0.5f, WrapMode.ClampForever);
		flame.m_sequence = Frames(3);
		flame.m_secondsPerFrame = 0.2f;
		player.m_clips = new[] { Clip("turn", 0.3f), Clip("stop", 0.3f) };
		Sprite sprite = flame.GetComponent<Sprite>();
		// The action order matters for the timings below: the door and lid clips take 0.5 s each,
		// then the three-frame flame at 0.2 s per frame, then the UV swap, then the crank's two
		// 0.3 s clips.
		Queue(Act<PlayAnimationAction>("m_animation", door, "m_clip", open),
			Act<PlayAnimationAction>("m_animation", lid, "m_clip", lift, "m_persistIfNotSkipped", true),
			Act<PlaySpriteAnimationAction>("m_spriteAnimation", flame),
			Act<SetSpriteUVAction>("m_target", sprite, "m_uv", UV("ash")),
			Act<PlayAnimationQueueAction>("m_animationQueuePlayer", player)).StartActionQueue();
		EngineHost.Run(0.3f);
		Assert.True(door.IsPlaying("open"));
		EngineHost.Run(1f);
		// At 1.3 s the two 0.5 s clips have passed, leaving about 0.3 s of flame; at 0.2 s per
		// frame that is index 1, f1.
		Assert.Equal("f1", Shown(sprite));
		EngineHost.Run(0.5f);
		Assert.Equal("ash", Shown(sprite));
		Assert.True(player.animation.IsPlaying("turn"));
		EngineHost.Run(0.4f);
		Assert.True(player.animation.IsPlaying("stop"));
		// The door clip is still clamped at its 0.5 s end while the queue runs the crank.
		Assert.Equal(0.5f, door["open"].time);
		EngineHost.Run(0.5f);
		// Once the queue finishes, the door clip, played without m_persistIfNotSkipped, is rewound
		// to 0 and stopped, while the lid clip, which set it, keeps its 0.5 s end time.
		Assert.Null(GameObject.Find("Q Processor"));
		Assert.Equal(0f, door["open"].time);
		Assert.False(door.isPlaying);
		Assert.Equal(0.5f, lid["lift"].time);

		// Skipped while fading in, the sprite animation still plays the next time its queue runs.
		flame.m_fadingFactor = 0.5f;
		ActionQueue fadeIn = Queue(Act<PlaySpriteAnimationAction>("m_spriteAnimation", flame, "m_fadeInFromCurrent", true));
		fadeIn.m_skippable = true;
		fadeIn.StartActionQueue();
		// One frame lets the queue start its action before the skip arrives.
		EngineHost.Frame();
		SkipManager.TriggerSkip();
		EngineHost.Run(0.5f);
		fadeIn.StartActionQueue();
		EngineHost.Run(0.45f);
		// f1 instead of the last frame f2 shows the second run played the sequence again instead
		// of staying at the end where the skip left it.
		Assert.Equal("f1", Shown(sprite));
	}

	[Fact]
	public void B10_EffectsFromQueue_EmitLightAmbientFlyFoundObjectFanfare()
	{
		ParticleEmitter sparks = null, burst = null;
		Lightning lightning = null;
		Transform found = null, pocket = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			sparks = new GameObject("Sparks", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
			burst = new GameObject("Burst", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
			// Ten particles at a fixed count and five seconds of life, with automatic emission
			// off, make the counts asserted later exact and stop particles from dying during the
			// test.
			sparks.minEmission = sparks.maxEmission = burst.minEmission = burst.maxEmission = 10;
			sparks.minEnergy = sparks.maxEnergy = burst.minEnergy = burst.maxEnergy = 5;
			sparks.emit = burst.emit = false;
			// m_autoFlash starts false so the assertion on m_autoFlash proves the queue action
			// turned it on.
			lightning = Act<Lightning>("m_autoFlash", false, "m_thunderSFX", new[] { new AudioClip() });
			lightning.gameObject.AddComponent<Sprite>();
			Act<CompletionFanfare>("m_emitters", new[] { burst }, "m_duration", 1f);
			found = Point(-300, 0);
			pocket = Point(300, -200);
			// The pocket's half scale and 90 degree turn are what the found object should take on
			// by the end of its flight.
			pocket.localScale = new Vector3(0.5f, 0.5f, 1);
			pocket.eulerAngles = new Vector3(0, 0, 90);
		});
		GameObject glow = EngineHost.Prefab("Glow");
		Queue(Act<EmitParticlesAction>("Emitter", sparks, "OneShot", true),
			Act<SetAmbientLightAction>("m_color", Color.red),
			Act<LightningControlAction>("m_lightning", lightning, "m_flashImmediate", true, "m_autoFlash", true),
			Act<HOTriggerAction>("Source", found, "Destination", pocket, "EffectPrefab", glow, "MoveTime", 1f, "DipFactor", 0.2f),
			Act<CompletionFanfareAction>()).StartActionQueue();
		EngineHost.Run(0.1f);
		// The one-shot emit gives exactly the ten particles set as min and max emission.
		Assert.Equal(10, sparks.particleCount);
		Assert.Equal(Color.red, RenderSettings.ambientLight);
		Assert.True(lightning.renderer.enabled && lightning.m_autoFlash);
		Assert.NotNull(GameObject.Find("Glow(Clone)"));
		EngineHost.Run(0.5f);
		// Compares the found object's height with a plain SmoothStep from y 0 to -200 across x
		// -300 to 300; a nonzero difference shows the DipFactor bends the path away from that
		// curve.
		Assert.NotEqual(0f, found.position.y - Mathf.SmoothStep(0, -200, (found.position.x + 300) / 600));
		EngineHost.Run(0.6f);
		// At 1.1 s the 1 s flight is over, so the object sits within 5 units of the pocket and has
		// copied its scale and z rotation.
		Assert.True(Vector3.Distance(pocket.position, found.position) < 5);
		Assert.Equal(0.5f, found.localScale.x, 1);
		Assert.Equal(90f, found.eulerAngles.z, 0);
		Assert.Null(GameObject.Find("Glow(Clone)"));
		// The fanfare emits its burst emitter, again ten particles.
		Assert.Equal(10, burst.particleCount);
		// The queue is still alive because the fanfare lasts its 1 s m_duration; one more second
		// ends it.
		Assert.NotNull(GameObject.Find("Q Processor"));
		EngineHost.Run(1f);
		Assert.Null(GameObject.Find("Q Processor"));
	}

	[Fact]
	public void F9_Gallery_ButtonStepsWrapFadeImageAndSetDescription()
	{
		ImageGallery gallery = null;
		Sprite holder = null;
		Local3dText description = null;
		GameObject next = null, back = null;
		// Three captions in order Mill, Bridge, Tower; index i pairs with image photo i below.
		TaggedText[] texts = new[] { "Mill", "Bridge", "Tower" }.Select(t => { TaggedText text = ScriptableObject.CreateInstance<TaggedText>(); text.text = t; return text; }).ToArray();
		Scene(delegate
		{
			holder = new GameObject("Holder", typeof(Sprite)).GetComponent<Sprite>();
			description = new GameObject("Caption", typeof(TextMesh), typeof(Local3dText)).GetComponent<Local3dText>();
			description.GetComponent<TextMesh>().font = FontNamed("Serif");
			Animation transition = new GameObject("Transition", typeof(Animation)).GetComponent<Animation>();
			transition.clip = Clip("swap", 0.4f);
			gallery = Act<ImageGallery>("m_imageHolder", holder, "m_transitionAnimation", transition, "m_description", description,
				"m_galleryImages", texts.Select((t, i) => new ImageTextPair { m_image = UV("photo" + i), m_text = t }).ToArray());
			next = Act<ImageGalleryButton>("m_imageGallery", gallery).gameObject;
			// The second button steps by -1; the first keeps its default step, which the two
			// presses later show to be +1.
			back = Act<ImageGalleryButton>("m_imageGallery", gallery, "m_pageStep", -1).gameObject;
		});
		EngineHost.Run(0.5f);
		Assert.Equal("photo0", Shown(holder));
		// Stepping back from index 0 wraps to the last pair, index 2 (Tower, photo2).
		back.SendMessage("OnInputDown");
		EngineHost.Run(0.1f);
		// The caption changes within 0.1 s, while the image is only checked after the 0.4 s
		// transition clip has had time to finish.
		Assert.Equal("Tower", description.GetComponent<TextMesh>().text);
		EngineHost.Run(0.5f);
		Assert.Equal("photo2", Shown(holder));
		next.SendMessage("OnInputDown");
		// Two forward steps from index 2 wrap 2 to 0 to 1, ending on Bridge and photo1.
		next.SendMessage("OnInputDown");
		EngineHost.Run(0.5f);
		Assert.Equal("photo1", Shown(holder));
		Assert.Equal("Bridge", description.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void K1_PersistentFlier_LeavesItsSpawnForTheHoverPoints()
	{
		PersistentFlier bird = null;
		Transform[] perches = null;
		Scene(delegate
		{
			perches = new[] { Point(-200, 100), Point(200, 100), Point(0, -150) };
			// One wobble per hover with a 5 unit amplitude; the perches sit 150 to about 224 units
			// from the origin, so reaching within 20 of one means the bird actually left its
			// spawn.
			bird = Act<PersistentFlier>("AverageSpeed", 400f, "MinHoverWobbles", 1, "MaxHoverWobbles", 1, "WobbleAmplitude", 5f,
				"WobbleFactor", 4f, "HoverPoints", perches);
		});
		// The bird starts within 5 units of the origin, where its own object was created.
		Assert.True(bird.transform.position.magnitude <= 5);
		float nearest = float.MaxValue;
		// Six hundred frames at 400 units per second give the bird time to reach at least one
		// perch; only the closest approach is kept.
		for (int i = 0; i < 600; i++)
		{
			EngineHost.Frame();
			nearest = Mathf.Min(nearest, perches.Min(p => Vector3.Distance(p.position, bird.transform.position)));
		}
		Assert.True(nearest < 20, "closest to a hover point: " + nearest);
	}

	[Fact]
	public void K4_FlickeringLight_NoiseChangesAlphaAroundBaseAndCutsOff()
	{
		FlickeringLight light = null, dim = null;
		Scene(delegate
		{
			// Alpha 0.5 with amplitude 0.2 should stay within 0.3 to 0.7; speed 5 makes successive
			// frames differ.
			light = Act<FlickeringLight>("m_baseColor", new Color(1, 0.5f, 0, 0.5f), "m_flickerAmplitude", 0.2f, "m_flickerSpeed", 5f);
			light.gameObject.AddComponent<MeshRenderer>();
			// Alpha 0.1 plus at most 0.05 can never reach the 0.5 cut-off, so this light stays
			// fully transparent.
			dim = Act<FlickeringLight>("m_baseColor", new Color(1, 1, 1, 0.1f), "m_flickerAmplitude", 0.05f, "m_cutOff", 0.5f);
			dim.gameObject.AddComponent<MeshRenderer>();
		});
		float[] alphas = Enumerable.Range(0, 60).Select(i => { EngineHost.Frame(); return light.renderer.material.color.a; }).ToArray();
		// More than 30 distinct alphas in 60 frames shows the noise changes every frame or so.
		Assert.True(alphas.Distinct().Count() > 30);
		Assert.All(alphas, a => Assert.InRange(a, 0.3f, 0.7f));
		// Only alpha flickers; the RGB part of the base color is kept as set.
		Assert.Equal(new Color(1, 0.5f, 0, alphas.Last()), light.renderer.material.color);
		Assert.Equal(0f, dim.renderer.material.color.a);
	}

	[Fact]
	public void K5_SpinZ_TurnsAtItsRate()
	{
		SpinZ outlet = null;
		WaterMesh water = null;
		Scene(delegate
		{
			outlet = Act<SpinZ>("m_spinRate", 90f);
			// A single wave scale of (1, 0) gives the water one wave along x for the normal check
			// below.
			water = Act<WaterMesh>("m_waveScales", new[] { new Vector2(1, 0) });
		});
		float before = outlet.transform.localEulerAngles.z;
		EngineHost.Run(1f);
		// 90 degrees per second for 1 s; DeltaAngle measures the turn across the 360 degree wrap.
		Assert.Equal(90f, Mathf.DeltaAngle(before, outlet.transform.localEulerAngles.z), 0);

		// The water's normals stand square to its slope.
		Mesh mesh = water.GetComponent<MeshFilter>().mesh;
		// (1, cos(x + t), 0) is the slope direction of a height of sin(x + t); a zero dot product
		// to four places means the first normal is perpendicular to it.
		Assert.Equal(0f, Vector3.Dot(mesh.normals[0], new Vector3(1, Mathf.Cos(mesh.vertices[0].x + Time.time), 0)), 4);
	}

	[Fact]
	public void K6_AnimationSpeedControl_NegativeSpeedPlaysFromTheEnd()
	{
		Animation swing = null;
		Scene(delegate
		{
			swing = new GameObject("Swing", typeof(Animation)).GetComponent<Animation>();
			swing.AddClip(Clip("swing", 2f, WrapMode.ClampForever), "swing");
			// A negative speed is applied when the clip plays, not here, since the clip has not
			// started yet.
			swing.gameObject.AddComponent<AnimationSpeedControl>().Speed = -0.5f;
		});
		swing.Play("swing");
		EngineHost.Run(1f);
		// A 2 s clip at speed -0.5 starts at its end and runs back 0.5 s in 1 s: 2 - 0.5 = 1.5.
		Assert.Equal(1.5f, swing["swing"].time, 1);
	}

	static StateBool Var(string name)
	{
		StateBool variable = ScriptableObject.CreateInstance<StateBool>();
		variable.name = name;
		return variable;
	}

	static Sprite[] Checkboxes(int count)
	{
		// Sprites named Check0 and up, one for each slot of the journal list.
		return Enumerable.Range(0, count).Select(i => new GameObject("Check" + i, typeof(Sprite)).GetComponent<Sprite>()).ToArray();
	}

	[Fact]
	public void F1_Book_OpensListsUnlockedEntriesLoadsPagesAndSavesAges()
	{
		StateBool diaryFound = Var("diary found");
		GameObject items = null;
		Animation flash = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			(flash = Act<Animation>("m_clip", Clip("flash", 0.5f))).gameObject.AddComponent<BookButton>().m_attractRate = 1000f;
			GameObject root = new GameObject("Book Root");
			Book book = TitleScene.Child(root, "Book", typeof(Book)).GetComponent<Book>();
			// The book starts 64 units below the origin; the opening animation has to bring it to
			// the origin.
			book.transform.position = new Vector3(0, -64, 0);
			items = TitleScene.Child(root, "Items");
			book.m_pageTurnSound = new[] { new AudioClip() };
			// The list shows three rows; Letter has no variable, so it is always listed, while
			// Diary waits on diaryFound.
			TitleScene.Configure(book.gameObject, "m_journalItems", items, "m_journalListLength", 3, "m_checkboxes", Checkboxes(3),
				"m_scrollbar", new GameObject("Scrollbar").AddComponent<Scrollbar>(), "m_journalPageData", new[]
				{
					new JournalPageData { m_name = "Letter", m_prefab = EngineHost.Prefab("LetterPage") },
					new JournalPageData { m_name = "Diary", m_prefab = EngineHost.Prefab("DiaryPage"), m_var = diaryFound },
				});
		});
		Book.Open = true;
		EngineHost.Run(0.1f);
		float early = Book.InstanceTransform.localScale.x;
		// After 0.1 s the opening scale is already part way, from 0.87 to below 0.99, and keeps
		// growing.
		Assert.InRange(early, 0.87f, 0.99f);
		EngineHost.Run(0.1f);
		Assert.InRange(Book.InstanceTransform.localScale.x, early + 0.01f, 1f);
		EngineHost.Run(0.4f);
		// By 0.6 s the book is at full scale and at the origin.
		Assert.Equal(Vector3.one, Book.InstanceTransform.localScale);
		Assert.Equal(Vector3.zero, Book.InstanceTransform.position);
		Assert.Contains("button: Letter", Game.Lines);
		// The locked Diary entry is listed as a ??? label instead of a button.
		Assert.Contains("label: ???", Game.Lines);
		Game.Click("Letter");
		// Clicking an entry instantiates its page prefab under the items object.
		Assert.Equal("LetterPage(Clone)", items.transform.GetChild(0).name);

		diaryFound.Value = true;
		// Showing the newest entry swaps the Letter page for the Diary page, so exactly one page
		// is under items.
		Book.ShowMostRecentJournalEntry();
		EngineHost.Frame();
		Assert.Contains("button: Diary", Game.Lines);
		Assert.Equal("DiaryPage(Clone)", items.transform.GetChild(0).name);
		Assert.Equal(1, items.transform.childCount);
		ProfileManager.CurrentProfile.Save();
		// Saving the profile writes a journal file whose lines must be exactly 2 and 0.
		Assert.Equal(new[] { "2", "0" }, File.ReadAllLines(Path.Combine(Game.ProfileFolder("Alice"), "journal")));

		Book.Open = false;
		EngineHost.Run(0.5f);
		// Closing for 0.5 s deactivates the items' parent object, Book.
		Assert.False(items.transform.parent.gameObject.activeSelf);
		// Collecting an item with the book closed flies it toward the book button, which then
		// plays its flash clip.
		BookButton.CollectJournalItem(Point(100, 0), UV("page"), SpriteMaterial.AlphaBlended);
		EngineHost.Run(0.3f);
		Assert.True(flash.isPlaying);
	}

	[Fact]
	public void F3_MenuElements_ButtonOpensOthersCloseCompanionStaysCloseButtonClosesAll()
	{
		MenuElement journal = null, map = null, clock = null;
		GameObject button = null, close = null;
		int closedEvents = 0;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// The manager owns all three elements; only the clock has ShowWithOthers, so it opens
			// whenever another element does.
			new GameObject("MenuElements", typeof(BoxCollider), typeof(MenuElementManager)).GetComponent<MenuElementManager>().Elements = new[]
			{
				journal = Act<MenuElement>("OpenTransform", Point(0, 100), "OpenTime", 0.5f, "CloseTime", 0.5f),
				map = Act<MenuElement>("OpenTime", 0.5f, "CloseTime", 0.5f),
				clock = Act<MenuElement>("OpenTime", 0.5f, "CloseTime", 0.5f, "ShowWithOthers", true),
			};
			// The journal rests 300 units below the origin and slides to its open transform at y
			// 100.
			journal.transform.position = new Vector3(0, -300, 0);
			map.name = "Map";
			button = new GameObject("JournalButton", typeof(BoxCollider), typeof(Animation), typeof(MenuElementButton));
			button.GetComponent<MenuElementButton>().Element = journal;
			close = new GameObject("Close", typeof(BoxCollider), typeof(MenuElementCloseButton));
			button.transform.position = new Vector3(300, 300, 0);
			close.transform.position = new Vector3(-300, 300, 0);
			// Both buttons are scaled to 100 by 100 so the taps land on their colliders.
			button.transform.localScale = close.transform.localScale = new Vector3(100, 100, 1);
		});
		MenuElementManager.OnMenuElementsClosed += delegate { closedEvents++; };
		Assert.False(journal.gameObject.activeSelf);
		Game.Tap(button);
		EngineHost.Run(0.75f);
		// Part way through the slide the journal is somewhere between its rest and open heights.
		Assert.InRange(journal.transform.position.y, -250f, 50f);
		EngineHost.Run(0.5f);
		// After 1.25 s the 0.5 s opening is long finished, and the journal sits exactly on its
		// open transform.
		Assert.Equal(new Vector3(0, 100, 0), journal.transform.position);
		Assert.True(journal.Open && clock.Open && !map.Open);

		// Opening Map by name closes the journal while the clock stays open with it.
		MenuElementManager.ToggleElement("Map");
		EngineHost.Run(1.2f);
		Assert.True(map.Open && clock.Open && !journal.Open);
		Assert.False(journal.gameObject.activeSelf);
		// A closed element is deactivated and returned to the position it had before opening.
		Assert.Equal(new Vector3(0, -300, 0), journal.transform.position);

		Game.Tap(close);
		EngineHost.Run(1f);
		Assert.False(map.gameObject.activeSelf || clock.gameObject.activeSelf);
		// The close button shuts every open element, raising the closed event once, not once per
		// element.
		Assert.Equal(1, closedEvents);

		// A skipped queue still toggles the sliding cluster open.
		SlidingCluster cluster = Act<SlidingCluster>("FoundVars", new StateBool[0], "BaseExpansion", 100f, "ExpandTime", 0.5f,
			"UpButton", new GameObject("Up", typeof(Animation), typeof(SlidingClusterToggle)).GetComponent<SlidingClusterToggle>(),
			"DownButton", new GameObject("Down", typeof(Animation), typeof(SlidingClusterToggle)).GetComponent<SlidingClusterToggle>());
		GameObject.Find("MenuElements").GetComponent<MenuElementManager>().Cluster = cluster;
		AnimationClip curtain = Clip("curtain", 1f);
		// The curtain clip runs first so the skip arrives while the queue is still busy, before it
		// reaches the cluster toggle.
		ActionQueue queue = Queue(Act<PlayAnimationAction>("m_animation", Animated("Curtain", curtain), "m_clip", curtain), Act<ToggleSlidingClusterAction>());
		queue.m_skippable = true;
		queue.StartActionQueue();
		EngineHost.Frame();
		SkipManager.TriggerSkip();
		EngineHost.Run(1f);
		Assert.True(cluster.Expanded);
		// Expanding moves the cluster up by its 100 unit BaseExpansion.
		Assert.Equal(100f, cluster.transform.position.y);
	}

	static void Menu(params MenuElement[] elements)
	{
		// One manager with the given elements, on an object with a collider as MenuElementsClosed
		// uses it.
		new GameObject("MenuElements", typeof(BoxCollider), typeof(MenuElementManager)).GetComponent<MenuElementManager>().Elements = elements;
	}

	static TextMesh Text(string name)
	{
		// A TextMesh with its renderer, for counters whose text the tests read back.
		return new GameObject(name, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
	}

	static Animation Animated(string name, AnimationClip clip)
	{
		Animation animation = new GameObject(name, typeof(Animation)).GetComponent<Animation>();
		// The clip may be null; tests then add clips to the animation later or only use it as a
		// target.
		animation.clip = clip;
		return animation;
	}

	static Memento Memento(StateBool got, StateBool played)
	{
		Memento memento = new GameObject("Memento", typeof(SpriteAnimation), typeof(Memento)).GetComponent<Memento>();
		// Four frames: a shown memento uses f0 before its animation has played and f3 after.
		memento.GetComponent<SpriteAnimation>().m_sequence = Frames(4);
		memento.m_gotMementoVar = got;
		memento.m_playedAnimationVar = played;
		return memento;
	}

	[Fact]
	public void F5_Mementos_ShowFirstOrLastFrameThenPlayTheNewOneOnceUnderLockout()
	{
		StateBool gotOld = Var("got old"), oldPlayed = Var("old played"), gotNew = Var("got new"), newPlayed = Var("new played"), gotMissing = Var("got missing");
		Memento old = null, fresh = null, missing = null;
		MementoScreen screen = null;
		TextMesh oldCount = null, newCount = null, total = null;
		Animation tick = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			old = Memento(gotOld, oldPlayed);
			fresh = Memento(gotNew, newPlayed);
			missing = Memento(gotMissing, Var("missing played"));
			screen = Act<MementoScreen>("m_mementos", new[] { old, fresh, missing }, "m_oldNumerator", oldCount = Text("Old"), "m_newNumerator", newCount = Text("New"),
				"m_denominator", total = Text("Total"), "m_numeratorIncrementAnimation", tick = Animated("Tick", Clip("tick", 0.5f)), "m_lockoutTime", 1f, "OpenTime", 0.5f);
			Menu(screen);
		});
		// Old is got and played, new is got but not yet played, missing is not got.
		gotOld.Value = oldPlayed.Value = gotNew.Value = true;
		MenuElementManager.ToggleElement(screen);
		EngineHost.Frame();
		// Played mementos show their last frame, and unplayed or missing ones show their first.
		Assert.Equal(new[] { "f3", "f0", "f0" }, new[] { old, fresh, missing }.Select(m => Shown(m.GetComponent<Sprite>())));
		// Old numerator 1 counts mementos already played, the new numerator 2 counts all got, and
		// 3 is the total.
		Assert.Equal(new[] { "1", "2", "3" }, new[] { oldCount, newCount, total }.Select(t => t.text));
		Assert.False(newPlayed.Value);
		EngineHost.Run(0.7f);
		// After the 0.5 s opening, the new memento's animation starts, marks its played variable,
		// plays the counter tick and holds the skippable lockout.
		Assert.True(newPlayed.Value);
		Assert.True(tick.isPlaying);
		Assert.True(SkippableLockout.Active);
		EngineHost.Run(0.3f);
		// Four frames have had time to run, so the new memento now rests on f3.
		Assert.Equal("f3", Shown(fresh.GetComponent<Sprite>()));
		EngineHost.Run(1f);
		// The 1 s lockout is over by 2 s, and the missing memento is still on its first frame.
		Assert.False(SkippableLockout.Active);
		Assert.Equal("f0", Shown(missing.GetComponent<Sprite>()));

		MenuElementManager.ToggleElement(screen);
		EngineHost.Run(1f);
		gotMissing.Value = true;
		MenuElementManager.ToggleElement(screen);
		EngineHost.Run(0.7f);
		Assert.True(SkippableLockout.Active);
		// Leaving to the title while a lockout is active still closes the screen and clears the
		// lockout.
		SystemGUI.OnExitToTitle();
		EngineHost.Run(0.5f);
		Assert.False(screen.gameObject.activeSelf || SkippableLockout.Active);
	}

	[Fact]
	public void F6_FairyJar_OpensWithOneFairyPerCollectedVarAndCountsThem()
	{
		StateBool pip = Var("pip"), thorn = Var("thorn");
		FairyJar jar = null;
		Transform root = null;
		TextMesh count = null, total = null, cardOld = null, cardNew = null, cardTotal = null;
		Animation card = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			root = new GameObject("Fairies").transform;
			// Three collection variables with one fairy prefab; moss stays false, so two fairies
			// are expected.
			jar = Act<FairyJar>("m_collectionVars", new[] { pip, Var("moss"), thorn }, "m_fairyPrefabs", new[] { EngineHost.Prefab("Fairy") },
				"m_fairyAttachmentRoot", root, "m_numerator", count = Text("Count"), "m_denominator", total = Text("Total"), "m_popupAnimation", card = Animated("Card", Clip("plus one", 1f)),
				"m_popupOldNumerator", cardOld = Text("Old"), "m_popupNewNumerator", cardNew = Text("New"), "m_popupDenominator", cardTotal = Text("CardTotal"), "OpenTime", 0.5f, "CloseTime", 0.5f);
			Menu(jar);
		});
		pip.Value = thorn.Value = true;
		MenuElementManager.ToggleElement(jar);
		EngineHost.Run(0.6f);
		Assert.Equal(2, root.childCount);
		// Each fairy is spawned inside its own holder under the attachment root.
		Assert.Equal("Fairy(Clone)", root.GetChild(1).GetChild(0).name);
		Assert.Equal("2 / 3", count.text + " / " + total.text);
		FairyJar.ShowFairyCardPopup();
		// The popup counts from the previous total to the current one: old 1, new 2, of 3.
		Assert.Equal("1 2 3", cardOld.text + " " + cardNew.text + " " + cardTotal.text);
		Assert.True(card.isPlaying);
		MenuElementManager.DisableAllElements();
		EngineHost.Run(0.6f);
		// Closing removes the spawned fairies as well as deactivating the jar.
		Assert.Equal(0, root.childCount);
		Assert.False(jar.gameObject.activeSelf);
	}

	[Fact]
	public void F7_Amulet_UserPresentsCometsFillSlotsElementShowsGemsUsePowerRunsQueueAndEmpties()
	{
		StateInt slots = ScriptableObject.CreateInstance<StateInt>();
		slots.name = "amulet slots";
		StateBool inLab = Var("in lab"), doorOpened = Var("door opened");
		Amulet amulet = null;
		AmuletElement element = null;
		AmuletUser user = null;
		GameObject[] gems = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			amulet = Act<Amulet>("SlotsFilledVar", slots, "SlotPositions", new[] { Point(100, 0), Point(200, 0), Point(300, 0) });
			gems = Enumerable.Range(0, 3).Select(i => new GameObject("Gem" + i)).ToArray();
			element = Act<AmuletElement>("IndicatorObjects", gems, "SlotsFilledVar", slots, "OpenTime", 0.5f, "CloseTime", 0.5f);
			Menu(element);
			// The second state is active only while inLab is true; the user is parented under it
			// and is driven by that state.
			MetaState lab = Act<MetaState>("m_states", new[] { new MetaStateInfo(), new MetaStateInfo { m_conditions = new[] { new StateVariableChecker { m_bool = inLab } } } });
			// The user's queue sets doorOpened when the amulet is used; Queue marks it as needing
			// the profile lock because it holds SetStateVarsAction.
			user = Act<AmuletUser>("m_animation", Animated("Presenter", null), "m_amuletNotFullClip", Clip("dim", 5f), "m_amuletFullClip", Clip("glow", 5f),
				"Info", new[] { new LinkedBool(), new LinkedBool { val = true } }, "OnAmuletUsed", Queue(SetTrue(doorOpened)));
			user.transform.parent = lab.transform;
		});
		slots.Value = 1;
		Vector3 home = amulet.transform.position;
		inLab.Value = true;
		// With one of three slots filled, entering the lab plays the not-full clip.
		Assert.True(user.m_animation.IsPlaying("dim"));
		// The amulet is moved 1000 units left of the position it had before the lab state became
		// active.
		Assert.Equal(home - Vector3.right * 1000, amulet.transform.position);

		Comet comet = EngineHost.Prefab("Comet", typeof(Comet)).GetComponent<Comet>();
		CometSwarm swarm = EngineHost.Prefab("Swarm", typeof(CometSwarm)).GetComponent<CometSwarm>();
		comet.IntermediateRange = 20;
		comet.AttractionRate = 250;
		swarm.Comets = 2;
		swarm.AverageDelay = 0.2f;
		swarm.CometPrefab = comet;
		// One slot is already filled, so the comets should head to the second slot position, (200,
		// 0).
		Queue(Act<AmuletFillEffectAction>("Origin", Point(-300, 0), "CometSwarmPrefab", swarm, "SlotLocations", amulet.SlotPositions, "SlotsFilledVar", slots)).StartActionQueue();
		EngineHost.Run(0.1f);
		Assert.NotNull(GameObject.Find("Q Processor"));
		EngineHost.Run(0.5f);
		// The queue ends within 0.6 s, without waiting for the comets to arrive.
		Assert.Null(GameObject.Find("Q Processor"));
		EngineHost.Run(2f);
		// The prefab comet itself is left out, since it never flies.
		Assert.All(Object.FindObjectsOfType(typeof(Comet)).Cast<Comet>().Where(c => c != comet), c => Assert.True(Vector3.Distance(new Vector3(200, 0, 0), c.transform.position) < 10));

		slots.Value = 2;
		MenuElementManager.ToggleElement(element);
		EngineHost.Run(0.6f);
		// Gems follow the filled-slot count: 2 shows the first two.
		Assert.Equal(new[] { true, true, false }, gems.Select(g => g.activeSelf));
		slots.Value = 3;
		// Raising the count to 3 shows the third gem at once, before any frame has run.
		Assert.True(gems[2].activeSelf);
		Queue(Act<UseAmuletPower>()).StartActionQueue();
		EngineHost.Run(1f);
		Assert.False(element.Open);
		Assert.True(doorOpened.Value);
		// Using the power closes the element, runs the user's queue and empties the slots back to
		// 0.
		Assert.Equal(0, slots.Value);
	}

	static SetStateVarsAction SetTrue(StateBool variable)
	{
		StateVariableSetter setter = new StateVariableSetter();
		setter.m_bool = variable;
		// Only the bool variable is set on the setter; the action sets it to true, as F7 shows.
		return Act<SetStateVarsAction>("m_sets", new[] { setter });
	}

	static MapLocation Location(string name, float x, StateBool visited, string[] prefix, string[] specific)
	{
		// Each location names the scenes where the player counts as there, by prefix or exact
		// name, and the photo is named after the location.
		MapLocation location = Act<MapLocation>("PrettyName", name, "IncludePrefix", prefix, "IncludeSpecific", specific, "ExcludeSpecific", new string[0],
			"Photo", UV(name + " photo"), "VisitedVar", visited);
		location.gameObject.AddComponent<BoxCollider>();
		location.transform.position = new Vector3(x, 0, 0);
		// The 50 by 50 scale gives the collider a size that the mouse hover can hit.
		location.transform.localScale = new Vector3(50, 50, 1);
		return location;
	}

	[Fact]
	public void F4_Map_HidesLockedPiecesFliesInNewOneMarksHereAndHintAndCaptionsHover()
	{
		StateBool hallOpen = Var("hall piece"), cellarOpen = Var("cellar piece"), cellarSeen = Var("cellar seen"), towerOpen = Var("tower piece"), cellarVisited = Var("cellar visited");
		ChallengeNode door = ScriptableObject.CreateInstance<ChallengeNode>();
		door.name = "Open Door";
		// The challenge node places Open Door in the Cellar, so the map hint is expected on the
		// cellar location.
		TitleScene.Set(door, "m_location", "Cellar");
		TitleScene.Set(door, "m_vars", new System.Collections.Generic.List<StateBool> { Var("door open") });
		TitleScene.Set(door, "m_prerequisites", new System.Collections.Generic.List<ChallengeNode>());
		Map map = null;
		GameObject hallPiece = null, cellarPiece = null, towerPiece = null;
		MapLocation cellar = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// Registered under the challenge graph folder, where the map looks its challenges up.
			EngineHost.RegisterResource(ChallengeGraph.kResourcesFolder + "/" + door.name, door);
			cellarPiece = new GameObject("CellarPiece");
			cellarPiece.transform.position = new Vector3(200, 0, 0);
			towerPiece = new GameObject("TowerPiece");
			map = Act<Map>("OpenTime", 0.5f, "m_acquisitionDuration", 1f, "LocationIndicator", new GameObject("Here"), "MapHintEffect", new GameObject("Hint"),
				"PhotoSprite", new GameObject("Photo", typeof(Sprite)).GetComponent<Sprite>(), "PhotoCaption", new GameObject("Caption", typeof(SpriteText)).GetComponent<SpriteText>(),
				"m_mapAcquisitionStart", Point(0, -300), "Pieces", new[]
				{
					new MapPiece { ActiveVar = hallOpen, ViewedVar = Var("hall seen"), PieceObject = hallPiece = new GameObject("HallPiece") },
					new MapPiece { ActiveVar = cellarOpen, ViewedVar = cellarSeen, PieceObject = cellarPiece },
					new MapPiece { ActiveVar = towerOpen, PieceObject = towerPiece },
				});
			map.name = "Map";
			// The Hall includes the start scene, so the here indicator lands on the Hall while the
			// game is there; its visited variable is null.
			Location("Hall", -200, null, new string[0], new[] { TitleScene.kStartScene }).transform.parent = map.transform;
			(cellar = Location("Cellar", 200, cellarVisited, new[] { "Cellar" }, new string[0])).transform.parent = map.transform;
			Menu(map);
		});
		// Hall and cellar pieces are unlocked, the tower is not, and the cellar piece has not been
		// viewed yet.
		hallOpen.Value = cellarOpen.Value = true;
		MenuElementManager.ToggleElement("Map");
		EngineHost.Run(0.6f);
		Assert.False(towerPiece.activeSelf);
		Assert.True(hallPiece.activeSelf);
		// Opening marks the newly shown cellar piece as viewed and starts flying it in under a
		// lockout.
		Assert.True(cellarSeen.Value);
		Assert.True(SkippableLockout.Active);
		// Mid flight the piece is between its start at y -300 and its place at y 0.
		Assert.InRange(cellarPiece.transform.position.y, -299f, -1f);
		Assert.Equal("Hall", map.PhotoCaption.Text);
		Assert.Equal("Hall photo", Shown(map.PhotoSprite));
		EngineHost.Run(1f);
		Assert.False(SkippableLockout.Active);
		// After the 1 s acquisition the piece is back at its own position and the lockout is over.
		Assert.Equal(new Vector3(200, 0, 0), cellarPiece.transform.position);
		Assert.Equal(new Vector3(-200, 0, 0), map.LocationIndicator.transform.position);
		// The hint sits on the cellar location one unit nearer the camera on z.
		Assert.Equal(new Vector3(200, 0, -1), map.MapHintEffect.transform.position);

		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(cellar.transform.position), false);
		EngineHost.Run(0.1f);
		// Hovering an unvisited location adds (Unvisited) to the caption and shows no photo.
		Assert.Equal("Cellar\n(Unvisited)", map.PhotoCaption.Text);
		Assert.Null(map.PhotoSprite.GetSpriteUV());
	}

	static SpriteFont Font()
	{
		SpriteFont font = ScriptableObject.CreateInstance<SpriteFont>();
		// Fifty-three glyphs (both letter cases and a space), each 10 wide and 12 tall, with 14
		// between lines; H3's wrap trace relies on these sizes.
		font.m_chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz ".Select(c => new SpriteFont.SpriteChar { m_index = c, m_width = 10, m_uv = new Rect(0, 0, 0.1f, 0.1f), m_vert = new Rect(0, 0, 10, 12) }).ToArray();
		font.m_lineSpacing = 14;
		return font;
	}

	static JournalSection Section(StateBool active, string text, SpriteUV graphic = null)
	{
		// A null text gives no text areas and a null graphic no graphic areas, so a section can
		// carry only one of them.
		return Act<JournalSection>("ActiveVar", active, "TextAreas", text == null ? new JournalTextSection[0] : new[] { new JournalTextSection { TextKey = text } },
			"GraphicAreas", graphic == null ? new JournalGraphicSection[0] : new[] { new JournalGraphicSection { Graphic = graphic } });
	}

	static string[] Drawn(Transform root)
	{
		// Lists each active child as left or right of the page centre with its text or sprite
		// name, sorted so the order of children does not matter.
		return Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i)).Where(t => t.gameObject.activeSelf)
			.Select(t => (t.localPosition.x < 0 ? "left " : "right ") + (t.GetComponent<SpriteText>() ? t.GetComponent<SpriteText>().Text : Shown(t.GetComponent<Sprite>()))).OrderBy(d => d).ToArray();
	}

	[Fact]
	public void F2_Journal_OpensAtTheNewestUnlockedPageAndTurnsPagesInPairs()
	{
		StateBool clue = Var("clue page"), secret = Var("secret page"), sketch = Var("sketch page");
		StateInt page = ScriptableObject.CreateInstance<StateInt>();
		page.name = "journal page";
		Journal journal = null;
		JournalPageControl next = null, back = null;
		Transform root = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			root = new GameObject("Pages").transform;
			// Controls step by two pages, one left and one right page at a time.
			next = Act<JournalPageControl>("PageAdjust", 2);
			back = Act<JournalPageControl>("PageAdjust", -2);
			next.GetComponent<Sprite>().m_spriteUV = back.GetComponent<Sprite>().m_spriteUV = UV("arrow");
			// Intro has no variable and is always shown; Secret stays locked, so the unlocked
			// sections are Intro, Clue and Sketch.
			journal = Act<Journal>("Sections", new[] { Section(null, "Intro"), Section(clue, "Clue"), Section(secret, "Secret"), Section(sketch, null, UV("sketch")) },
				"NextPageControl", next, "PrevPageControl", back, "SpriteFont", Font(), "SpriteFontMaterial", new Material(Shader.Find("Diffuse")), "Root", root.gameObject,
				"CurrentPageVar", page, "OpenTime", 0.5f, "CloseTime", 0.5f);
			journal.gameObject.AddComponent<PinchZoom>();
			journal.name = "Journal";
			Menu(journal);
		});
		clue.Value = true;
		sketch.Value = true;
		MenuElementManager.ToggleElement("Journal");
		EngineHost.Run(0.6f);
		// Counting only unlocked sections, Sketch is number 2, so the journal opens on the pair
		// starting at 2, with nothing on the right page.
		Assert.Equal(2, page.Value);
		Assert.Equal(new[] { "left sketch" }, Drawn(root));
		Assert.True(back.gameObject.activeSelf);
		// On the last pair the next control hides, and on the first pair the back control hides.
		Assert.False(next.gameObject.activeSelf);

		back.SendMessage("OnInputDown");
		EngineHost.Frame();
		// Going back two pages from 2 reaches 0, showing Intro on the left and Clue on the right.
		Assert.Equal(0, page.Value);
		Assert.Equal(new[] { "left Intro", "right Clue" }, Drawn(root));
		Assert.True(next.gameObject.activeSelf);
		Assert.False(back.gameObject.activeSelf);

		MenuElementManager.DisableAllElements();
		EngineHost.Run(0.6f);
		// Closing the journal deactivates every drawn page element.
		Assert.Empty(Drawn(root));
	}

	static Video Film(string title, StateBool active, string line)
	{
		TaggedText text = ScriptableObject.CreateInstance<TaggedText>();
		text.text = title;
		SubtitledAudio subtitle = ScriptableObject.CreateInstance<SubtitledAudio>();
		subtitle.lines = new[] { new SubtitleLine { speaker = "Brina", startTime = 0f, endTime = 1f, text = line } };
		SpriteSequence images = Frames(2);
		// The first image is named after the title, so a screen showing it reads back as the
		// title.
		images.sprites[0].name = title;
		return new Video { Title = text, Images = images, Subtitle = subtitle, ActiveVar = active };
	}

	[Fact]
	public void F8_VideoPlayer_NewUnlockInsertsDiscAndAutoplaysListSelectsControlsChange()
	{
		StateBool storm = Var("storm video"), secret = Var("secret video");
		StateBoolArray watched = ScriptableObject.CreateInstance<StateBoolArray>();
		watched.name = "watched videos";
		VideoPlayer player = null;
		SpriteAnimation[] screens = null;
		GameObject effects = null, indicator = null, prev = null, stop = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Act<Subtitles>("m_subtitleBacking", new GameObject("Backing", typeof(MeshRenderer)), "m_subtitleTransitionTime", 0.2f, "guiskin", ScriptableObject.CreateInstance<GUISkin>(),
				"m_subtitleTextRect", new Rect(0, 600, 1024, 100), "m_characters", new SubtitleCharacter[0]);
			screens = new[] { Act<SpriteAnimation>(), Act<SpriteAnimation>() };
			Sprite off = Act<Sprite>("m_spriteUV", UV("off"));
			player = Act<VideoPlayer>("VideoScreen", screens, "OffVideoScreen", off, "Effects", effects = new GameObject("Lights"), "OnOffAnimation", Animated("Lid", null),
				"OnAnimation", Clip("on", 0.2f), "OffAnimation", Clip("off", 0.2f), "VideoStartDelay", 0.2f, "VideoStopDelay", 0.2f, "Indicator", indicator = new GameObject("Indicator"),
				"IndicatorHeight", 30f, "Videos", new[] { Film("Opening", null, "Once upon a time"), Film("Storm", storm, "Thunder!"), Film("Secret", secret, "Shh") },
				"WatchedVar", watched, "DefaultArrangement", Clip("arrange", 0.1f), "DiscInsertionClip", Clip("insert disc", 0.5f), "NormalOpeningClip", Clip("open", 0.2f), "OpenTime", 0.5f, "CloseTime", 0.5f);
			player.gameObject.AddComponent<Animation>();
			prev = Act<VideoPlayerControl>("Function", VideoPlayerControl.ControlFunction.Prev).gameObject;
			stop = Act<VideoPlayerControl>("Function", VideoPlayerControl.ControlFunction.Stop).gameObject;
			prev.AddComponent<Animation>();
			stop.AddComponent<Animation>();
			Menu(player);
		});
		storm.Value = true;
		// The indicator starts one IndicatorHeight below its zero position, before anything plays.
		Assert.Equal(new Vector3(0, -30, 0), indicator.transform.localPosition);
		MenuElementManager.ToggleElement(player);
		// A newly unlocked video opens with the disc insertion clip under a lockout instead of the
		// normal opening.
		EngineHost.Run(0.8f);
		Assert.True(player.animation.IsPlaying("insert disc"));
		Assert.True(SkippableLockout.Active);
		EngineHost.Run(0.5f);
		// Opening and the newly unlocked Storm are marked watched; Secret is still locked.
		Assert.Equal(new[] { true, true, false }, watched.Value);
		// Only unlocked videos are listed as buttons.
		Assert.Equal(new[] { "button: Opening", "button: Storm" }, Game.Lines.Where(l => l.StartsWith("button:")));
		Assert.Contains("label: Thunder!", Game.Lines);
		Assert.True(effects.activeSelf);
		// The inserted video plays at once on every screen, with its subtitle.
		Assert.All(screens, screen => Assert.Equal("Storm", Shown(screen.GetComponent<Sprite>())));
		EngineHost.Run(1.5f);
		Assert.False(effects.activeSelf);
		// Storm's one-second subtitle and the stop delay are over, so the lights are off and the
		// screens are cleared.
		Assert.All(screens, screen => Assert.Null(screen.GetComponent<Sprite>().GetSpriteUV()));

		prev.SendMessage("OnInputDown");
		EngineHost.Run(0.5f);
		// Prev moves to Opening, the first video, and raises the indicator to 0.
		Assert.Equal(Vector3.zero, indicator.transform.localPosition);
		Assert.Contains("label: Once upon a time", Game.Lines);
		VideoPlayer.Next();
		EngineHost.Run(1f);
		Assert.Contains("label: Thunder!", Game.Lines);
		stop.SendMessage("OnInputDown");
		EngineHost.Run(0.5f);
		Assert.False(effects.activeSelf);
		// Stop turns the lights off and removes the subtitle.
		Assert.DoesNotContain("label: Once upon a time", Game.Lines);
	}

	static void ResetFonts()
	{
		foreach (string field in new[] { "fontUsers", "fontMappings", "topPaddingMappings", "spriteFontMappings" })
		{
			// Clears FontManager's private static caches so mappings from an earlier test cannot
			// leak into this one; a renamed field makes GetField return null and the call throws.
			object collection = typeof(FontManager).GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			collection.GetType().GetMethod("Clear").Invoke(collection, null);
		}
	}

	static Font FontNamed(string name)
	{
		Font font = new Font(name);
		font.material = new Material(Shader.Find("Diffuse"));
		return font;
	}

	[Fact]
	public void H2_Language_DetectedOnLevelLoadSwitchesTextAndSubstitutesFontsFallsBackToDefault()
	{
		// French is written from the keys file next to the other language files and deleted again
		// in finally.
		string french = Path.Combine(LocalText.LocalizationPath, "French.txt");
		CultureInfo culture = CultureInfo.CurrentUICulture;
		LocalizationSettings settings = ScriptableObject.CreateInstance<LocalizationSettings>();
		TitleScene.Set(settings, "m_mode", LocalizationMode.On);
		TitleScene.Set(settings, "m_detectLanguage", true);
		TitleScene.Set(settings, "m_availableLanguages", new[] { "English", "French" });
		Font serif = FontNamed("Serif"), serifFrench = FontNamed("Serif French");
		FontSubstitution substitution = ScriptableObject.CreateInstance<FontSubstitution>();
		TitleScene.Set(substitution, "substituteFont", serifFrench);
		SpriteFont serifSprites = Font();
		serifSprites.name = "Serif";
		// The sprite font under test is named Serif, matching the French Serif mapping, while the
		// mapping holds a separate Font() instance.
		TitleScene.Set(substitution, "substituteSpriteFont", Font());
		TaggedText play = ScriptableObject.CreateInstance<TaggedText>();
		play.text = "Play";
		TextMesh caption = null;
		ResetFonts();
		try
		{
			// Each key maps to itself except Play, which becomes Jouer.
			File.WriteAllLines(french, File.ReadAllLines(LocalText.KeysPath).Select(l => l == "Play" ? "Jouer" : l));
			CultureInfo.CurrentUICulture = new CultureInfo("en-US");
			Scene(delegate
			{
				EngineHost.RegisterResource("LocalizationSettings", settings);
				EngineHost.RegisterResource(FontManager.kLanguageMappingsFolder + "French Serif", substitution);
				// DontDestroyOnLoad keeps the caption across the Cellar loads, so the same text is
				// re-localized each time.
				caption = new GameObject("Caption", typeof(DontDestroyOnLoad), typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
				caption.font = serif;
				EngineHost.RegisterScene("Cellar", delegate { });
				TitleScene.Set(caption.gameObject.AddComponent<Local3dText>(), "m_text", play);
			});
			Assert.Equal("English Play Serif", LocalText.CurrentLanguage + " " + caption.text + " " + caption.font.name);
			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			// Language is picked again on each level load: fr-FR is available, so the text and
			// font switch to French.
			EngineHost.LoadScene("Cellar");
			Assert.Equal("French Jouer Serif French", LocalText.CurrentLanguage + " " + caption.text + " " + caption.font.name);
			Assert.Equal("Jouer", LocalText.Get("Play"));
			// For French the sprite font is swapped for the mapped instance.
			Assert.NotSame(serifSprites, FontManager.GetSubstituteSpriteFont(serifSprites));
			CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
			// German is not among the available languages, so loading falls back to English and
			// the fonts return to their originals.
			EngineHost.LoadScene("Cellar");
			Assert.Equal("English Play Serif", LocalText.CurrentLanguage + " " + caption.text + " " + caption.font.name);
			Assert.Same(serifSprites, FontManager.GetSubstituteSpriteFont(serifSprites));
		}
		finally
		{
			File.Delete(french);
			CultureInfo.CurrentUICulture = culture;
		}
	}

	static void Png(string path, int width, int height)
	{
		// Only a short header is written, with the high and low byte of each size taken from the
		// arguments, so sizes must fit in 16 bits; nothing past this array goes into the file.
		byte[] header = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, (byte)(width >> 8), (byte)width, 0, 0, (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 };
		File.WriteAllBytes(path, header);
	}

	[Fact]
	public void H3_LocalizedText_SpriteTextWrapsIntoGlyphQuadsLocalizedImagePrefersTheLanguageFile()
	{
		string folder = Path.Combine(Paths.StreamingAssetsPath, "Localization");
		// Sign has both a language-specific file and a plain one; Poster has only the plain one.
		string[] files = { Path.Combine(folder, "SignEnglish.png"), Path.Combine(folder, "Sign.png"), Path.Combine(folder, "Poster.png") };
		SpriteText text = null;
		LocalizedImage sign = null, poster = null;
		try
		{
			Png(files[0], 300, 100);
			Png(files[1], 40, 40);
			Png(files[2], 200, 100);
			Scene(delegate
			{
				text = Act<SpriteText>();
				sign = Act<LocalizedImage>("m_imageName", "Sign", "m_scaleMode", LocalizedImage.LocalizedImageScaleMode.MatchImageSize);
				poster = Act<LocalizedImage>("m_imageName", "Poster", "m_scaleMode", LocalizedImage.LocalizedImageScaleMode.MatchImageAspect);
				sign.gameObject.AddComponent<MeshRenderer>();
				poster.gameObject.AddComponent<MeshRenderer>();
				poster.transform.localScale = new Vector3(50, 50, 1);
			});
			text.Font = Font();
			text.WrapWidth = 60;
			// HELLO is 5 glyphs, 50 units; adding the space and W passes the 60 unit wrap width,
			// so the text breaks into two lines.
			text.Text = "HELLO WORLD";
			EngineHost.Frame();
			Vector3[] vertices = text.GetComponent<MeshFilter>().sharedMesh.vertices;
			// Eleven characters including the space, 4 vertices each, give 44.
			Assert.Equal(44, vertices.Length);
			// Four distinct vertex heights are two lines with a top and bottom edge each.
			Assert.Equal(2, vertices.Select(v => v.y).Distinct().Count() / 2);
			// The English-specific Sign file, 300 by 100, wins over the 40 by 40 plain one, and
			// the scale matches its size.
			Assert.Equal(new Vector3(300, 100, 1), sign.transform.localScale);
			// Match aspect keeps the 50 unit height and widens to the 2:1 image: 100 by 50.
			Assert.Equal(new Vector3(100, 50, 1), poster.transform.localScale);
			Assert.Equal(200, poster.renderer.material.mainTexture.width);
		}
		finally
		{
			foreach (string file in files)
			{
				File.Delete(file);
			}
		}
	}

	static Mesh Quad()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(100, 0, 0), new Vector3(0, 100, 0), new Vector3(100, 100, 0) };
		// Two triangles covering a 100 by 100 square in the x-y plane.
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		return mesh;
	}

	static bool OnQuad(Vector3 p)
	{
		// A 0.01 tolerance allows for rounding at the square's edges.
		return p.x >= -0.01f && p.x <= 100.01f && p.y >= -0.01f && p.y <= 100.01f;
	}

	[Fact]
	public void K2_MeshWandererSpawner_SpawnsAnimatedWanderersThatWalkInsideTheArea()
	{
		GameObject bug = null;
		Scene(delegate
		{
			bug = EngineHost.Prefab("Bug", typeof(SpriteAnimation), typeof(Wanderer));
			bug.GetComponent<SpriteAnimation>().m_sequence = Frames(3);
			bug.GetComponent<SpriteAnimation>().m_loop = true;
			Wanderer walker = bug.GetComponent<Wanderer>();
			walker.Speed = 50f;
			walker.AverageStopDelay = 1f;
			walker.AverageStopTime = 0.5f;
			GameObject area = new GameObject("Floor", typeof(MeshCollider));
			area.GetComponent<MeshCollider>().sharedMesh = Quad();
			MeshWandererSpawner spawner = area.AddComponent<MeshWandererSpawner>();
			spawner.WandererPrefabs = new[] { walker };
			spawner.AverageSpawnTime = 2f;
			spawner.AverageWaypoints = 3;
			// Two wanderers are started at load, so some exist before any spawn timer runs.
			spawner.AverageWanderersToPrestart = 2;
			spawner.Compression = new Vector2(1, 1);
		});
		// The prefab also carries a Wanderer and is left out.
		Wanderer[] bugs = Object.FindObjectsOfType(typeof(Wanderer)).Cast<Wanderer>().Where(w => w.gameObject != bug).ToArray();
		Assert.True(bugs.Length >= 2);
		Vector3[] before = bugs.Select(w => w.transform.position).ToArray();
		EngineHost.Run(1f);
		// Destroyed wanderers compare equal to null and are skipped; at least one live wanderer
		// must have moved within 1 s.
		Assert.Contains(bugs, w => w != null && w.transform.position != before[System.Array.IndexOf(bugs, w)]);
		Assert.All(bugs.Where(w => w != null), w => Assert.True(OnQuad(w.transform.position)));
		// Each live wanderer's sprite animation is showing a frame.
		Assert.All(bugs.Where(w => w != null), w => Assert.NotNull(w.GetComponent<Sprite>().GetSpriteUV()));
	}

	[Fact]
	public void K3_CustomMeshParticleEmitter_EmitsFromTheMeshSurface()
	{
		ParticleEmitter emitter = null;
		Scene(delegate
		{
			GameObject source = new GameObject("Fountain", typeof(MeshFilter));
			source.GetComponent<MeshFilter>().mesh = Quad();
			GameObject spray = new GameObject("Spray", typeof(CustomMeshParticleEmitter));
			spray.transform.parent = source.transform;
			spray.GetComponent<CustomMeshParticleEmitter>().m_meshLink = source.GetComponent<MeshFilter>();
			emitter = spray.GetComponent<ParticleEmitter>();
			// Twenty particles per second, living 5 s, with automatic emission off, so only the
			// custom emitter adds particles.
			emitter.minEmission = emitter.maxEmission = 20;
			emitter.minEnergy = emitter.maxEnergy = 5;
			emitter.emit = false;
		});
		EngineHost.Run(1f);
		Particle[] particles = emitter.particles;
		// About 20 particles in 1 s; the range allows for the timing of emission.
		Assert.InRange(particles.Length, 15, 25);
		Assert.All(particles, p => Assert.True(OnQuad(p.position)));
		// More than 10 distinct positions shows particles spread over the surface, not one point.
		Assert.True(particles.Select(p => p.position).Distinct().Count() > 10);
	}
}
