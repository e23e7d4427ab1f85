// The inventory and hint jobs (D1–D5, E1, E2 in JOBS.md) and the hotspot clicks they rest on (B3), played in the start
// scene that Play loads: a tray (InventoryTab, InventoryDisplay, cursor follower) and the scene's hotspots.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact builds its scene inside the delegate handed to Game.Play, then drives it with
/// Game.Tap, EngineHost.SetMouse, Frame and Run. It reads the results back from state variables,
/// tray slots, layers, the tooltip and playing sounds. Each Run duration is how long an effect is
/// given to settle before the asserts.
/// </summary>
public class InventoryTests
{
	// A puzzle that catches dropped items (as Jigsaw or GearPlacement do).
	public class Catcher : MonoBehaviour, ICaughtItemUser
	{
		/// <summary>
		/// m_want is the only item ItemUsed accepts. m_got keeps whatever was offered last, right
		/// or wrong, so a fact can see the hand-over even when the item is refused.
		/// </summary>
		public InventoryItem m_want, m_got;

		/// <summary>
		/// Stores the item before comparing, so m_got changes on every call; the result is true
		/// only for m_want itself, compared by reference.
		/// </summary>
		public bool ItemUsed(InventoryItem item)
		{
			m_got = item;
			return item == m_want;
		}

		/// <summary>
		/// Reports m_want as the single wanted item; a null m_want would put a null entry in the
		/// list.
		/// </summary>
		public List<InventoryItem> DesiredItems()
		{
			return new List<InventoryItem> { m_want };
		}
	}

	/// <summary>
	/// Each call creates a new StateBool instance; the name only labels it, so two calls with the
	/// same name give two distinct variables.
	/// </summary>
	static StateBool Bool(string name)
	{
		StateBool variable = ScriptableObject.CreateInstance<StateBool>();
		variable.name = name;
		return variable;
	}

	/// <summary>
	/// A square UV of the given size: Item gives every icon 50, and D1's scene sprite uses 80.
	/// </summary>
	static SpriteUV UV(float size)
	{
		SpriteUV uv = ScriptableObject.CreateInstance<SpriteUV>();
		uv.size = new Vector2(size, size);
		return uv;
	}

	/// <summary>
	/// got becomes the item's only enabler. used and seek, when given, become its only disabler and
	/// seeker; otherwise those arrays are empty rather than null. m_seekName is "find " plus the
	/// name, the tooltip D3 expects for an item that is sought but not owned, e.g. "find Gem".
	/// </summary>
	static InventoryItem Item(string name, StateBool got, StateBool used = null, StateBool seek = null)
	{
		InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
		item.name = item.m_name = name;
		item.m_seekName = "find " + name;
		item.m_icon = UV(50);
		item.m_enablers = new[] { got };
		item.m_disablers = used == null ? new StateBool[0] : new[] { used };
		item.m_seekers = seek == null ? new StateBool[0] : new[] { seek };
		return item;
	}

	/// <summary>
	/// fieldsAndValues alternates a field name and its value, and each pair goes to TitleScene.Set
	/// on the new component. An odd count makes the last i + 1 read past the array and throw.
	/// </summary>
	static T Add<T>(GameObject go, params object[] fieldsAndValues) where T : Component
	{
		T component = go.AddComponent<T>();
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			TitleScene.Set(component, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		}
		return component;
	}

	/// <summary>
	/// Every queue built here has m_requiresProfileLock set to true and lives on its own GameObject
	/// named name.
	/// </summary>
	static ActionQueue Queue(string name, params ActionQueueElement[] actions)
	{
		ActionQueue queue = new GameObject(name).AddComponent<ActionQueue>();
		queue.m_requiresProfileLock = true;
		queue.m_actions = actions;
		return queue;
	}

	/// <summary>
	/// Makes one StateVariableSetter per variable with only m_bool filled. D2 passes two, so a
	/// single queue marks the key used and the door open.
	/// </summary>
	static SetStateVarsAction SetTrue(params StateBool[] variables)
	{
		return Add<SetStateVarsAction>(new GameObject("set"), "m_sets", variables.Select(v => new StateVariableSetter { m_bool = v }).ToArray());
	}

	/// <summary>
	/// sprite is optional and stays null for most callers; D1 passes the sprite of the thing being
	/// taken.
	/// </summary>
	static GetItemAction Get(InventoryItem item, StateBool variable, Sprite sprite = null)
	{
		return Add<GetItemAction>(new GameObject("get"), "m_sprite", sprite, "m_item", item, "m_stateVar", variable);
	}

	// A hotspot: collider, MetaState (one state per condition after the first) and a ClickLauncher with one queue per state.
	static GameObject Hotspot(string name, Vector3 at, StateBool[] conditions, params ActionQueue[] queues)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		// The 60-by-60 box is centred on at, so a tap on the hotspot lands inside it.
		go.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		// The first MetaStateInfo has no conditions, so conditions {a, b} give states [none, a,
		// b], with one queue per state in the same order. D5 and B3 end their queue lists with
		// null for the last state, and after reaching it the asserts find the hotspot on
		// Layer.IgnoreRaycast.
		Add<MetaState>(go, "m_states", new[] { new MetaStateInfo() }.Concat(conditions.Select(c =>
			new MetaStateInfo { m_conditions = new[] { new StateVariableChecker { m_bool = c } } })).ToArray());
		Add<ClickLauncher>(go, "m_queues", queues.Select(q => new LaunchInfo { actionQueue = q }).ToArray());
		return go;
	}

	// The HUD (the example's GameInitPrefabs) with its tray holding items: Node adds it when the scene's build is done.
	static void Tray(params InventoryItem[] items)
	{
		// Called inside the build delegate, so the HUD resource is registered before Node adds it
		// for that scene. Tray() with no items still brings the hint button and meter that the E1
		// facts use.
		EngineHost.RegisterResource("GameInitPrefabs/HUD", GameScene.Hud(items));
	}

	static InventoryDisplayItem Slot(InventoryItem item)
	{
		// Returns null when no InventoryDisplayItem shows item; that is how the facts check that
		// an item is not yet, or no longer, in the tray.
		return Object.FindObjectsOfType(typeof(InventoryDisplayItem)).Cast<InventoryDisplayItem>().FirstOrDefault(s => s.Item == item);
	}

	// The tab's tooltip while it shows.
	static string Tip()
	{
		// The tip counts as shown only while its material alpha is above zero, so a faded-out tip
		// reads as null instead of its last text.
		PixelCorrectSpriteText tip = GameObject.Find("Tip").GetComponent<PixelCorrectSpriteText>();
		return tip.renderer.material.color.a > 0f ? tip.Text : null;
	}

	static bool Playing(string clip)
	{
		// Matches the clip by name and requires it to be playing at that moment, so a sound that
		// has already finished does not count.
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Any(s => s.clip != null && s.clip.name == clip && s.isPlaying);
	}

	static void TapAt(Vector3 world)
	{
		// Presses for one frame and releases on the next at a world point that has no GameObject
		// to hand to Game.Tap, such as the empty spot where D2 releases a selection.
		Vector3 at = Camera.main.WorldToScreenPoint(world);
		EngineHost.SetMouse(at, true);
		EngineHost.Frame();
		EngineHost.SetMouse(at, false);
		EngineHost.Frame();
	}

	[Fact]
	public void D1_PickUp_TapFliesTheItemIntoTheTrayWithItsName()
	{
		StateBool got = Bool("got key");
		InventoryItem key = Item("Key", got);
		GameObject spot = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Tray(key);
			spot = new GameObject("Key Sprite");
			spot.AddComponent<Sprite>().SetSpriteUV(UV(80));
			spot.transform.position = new Vector3(-200, 100, 0);
			Hotspot("Key", spot.transform.position, new StateBool[0], Queue("Take key", Get(key, got, spot.GetComponent<Sprite>())));
		});
		// got is still false here, so the tray has no slot for the key yet.
		Assert.Null(Slot(key));
		Game.Tap(GameObject.Find("Key"));
		// The GetItemAction sets got during the tap itself; what follows is only the flight into
		// the tray.
		Assert.True(got.Value);
		// One frame later the pickup actor exists, named "Inventory Pickup Actor " plus the item's
		// name.
		EngineHost.Frame();
		GameObject actor = GameObject.Find("Inventory Pickup Actor Key");
		Assert.NotNull(actor);
		Assert.True(Playing("get"));
		// The slot already exists, but its icon stays hidden while the actor is still flying.
		Assert.False(Slot(key).m_icon.renderer.enabled);
		EngineHost.Run(0.3f);
		Assert.Equal("Key", Tip());
		// Mid-flight the actor has left the sprite's height of 100 but is still above the tray row
		// at -330.
		Assert.InRange(actor.transform.position.y, -330f, 99f);

		// After 1.8 s in all the flight is over: the actor is gone, and the slot shows the item's
		// own icon UV on the tray row at y -330.
		EngineHost.Run(1.5f);
		Assert.Null(GameObject.Find("Inventory Pickup Actor Key"));
		Assert.True(Slot(key).m_icon.renderer.enabled);
		Assert.Same(key.m_icon, Slot(key).m_icon.GetSpriteUV());
		Assert.Equal(-330f, Slot(key).transform.position.y);
	}

	[Fact]
	public void D2_UseItem_SelectedKeyOpensTheDoorAndLeavesTheTray()
	{
		StateBool got = Bool("got key"), used = Bool("used key"), open = Bool("door open");
		InventoryItem key = Item("Key", got, used);
		GameObject door = null;
		// got is set before Play, so the key is already in the tray when the scene starts.
		got.Value = true;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Tray(key);
			// The single null queue gives the door no click action of its own; only the
			// ItemClickLauncher added next acts on it.
			door = Hotspot("Door", new Vector3(200, 100, 0), new StateBool[0], new ActionQueue[] { null });
			Add<ItemClickLauncher>(door, "m_item", key, "m_actionQueue", Queue("Open door", SetTrue(used, open)), "m_info", new[] { new LinkedBool { val = true } });
		});
		EngineHost.Run(0.5f);
		// With an ItemClickLauncher for the key in the scene, the key's slot is expected to
		// sparkle blue once the scene has settled.
		Assert.True(Slot(key).SparklingBlue);
		// Selecting the key puts its icon on the cursor follower and leaves the door on
		// Layer.Default, where taps reach it.
		Game.Tap(Slot(key).gameObject);
		Assert.Same(key, InventoryDisplay.CurrentlySelectedItem);
		GameObject follower = GameObject.Find("Follower");
		Assert.True(follower.activeSelf);
		Assert.Same(key.m_icon, follower.GetComponent<Sprite>().GetSpriteUV());
		Assert.Equal(Layer.Default, door.layer);

		// The right item runs the door's queue within the tap and clears the selection at once.
		// used is among the key's disablers, so half a second later the slot is gone and the door
		// has moved to Layer.IgnoreRaycast.
		Game.Tap(door);
		Assert.True(open.Value);
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);
		Assert.False(follower.activeSelf);
		EngineHost.Run(0.5f);
		Assert.Null(Slot(key));
		Assert.Equal(Layer.IgnoreRaycast, door.layer);
	}

	[Fact]
	public void D2_Release_SameSlotKeepsWrongItemRunsItsQueueElsewhereCancels()
	{
		StateBool gotKey = Bool("got key"), gotRope = Bool("got rope"), rattled = Bool("rattled"), open = Bool("door open");
		InventoryItem key = Item("Key", gotKey), rope = Item("Rope", gotRope);
		GameObject door = null;
		gotKey.Value = gotRope.Value = true;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Tray(key, rope);
			door = Hotspot("Door", new Vector3(200, 100, 0), new StateBool[0], new ActionQueue[] { null });
			// One launcher carries two queues: m_actionQueue for the key and
			// m_wrongItemActionQueue for any other selected item.
			Add<ItemClickLauncher>(door, "m_item", key, "m_actionQueue", Queue("Open door", SetTrue(open)),
				"m_wrongItemActionQueue", Queue("Rattle", SetTrue(rattled)), "m_info", new[] { new LinkedBool { val = true } });
		});
		EngineHost.Run(0.5f);
		// The rope is selected, and the door does not want it.
		Game.Tap(Slot(rope).gameObject);
		Assert.Same(rope, InventoryDisplay.CurrentlySelectedItem);

		// The wrong item runs only the rattle queue, drops the selection and plays "cancel"; the
		// door stays shut.
		Game.Tap(door);
		Assert.True(rattled.Value);
		Assert.False(open.Value);
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);
		Assert.True(Playing("cancel"));

		// Released on empty space at (-400, 300), far from the door at (200, 100), the key is
		// deselected and flies back. A pickup actor appears again, and the key's icon returns
		// within a second.
		Game.Tap(Slot(key).gameObject);
		TapAt(new Vector3(-400, 300, 0));
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);
		Assert.NotNull(GameObject.Find("Inventory Pickup Actor Key"));
		Assert.False(open.Value);
		EngineHost.Run(1f);
		Assert.True(Slot(key).m_icon.renderer.enabled);
	}

	[Fact]
	public void D2_AutomaticCatcher_TakesTheItemWhenItsSlotIsClicked()
	{
		StateBool got = Bool("got gear");
		InventoryItem gear = Item("Gear", got);
		Catcher catcher = null;
		got.Value = true;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Tray(gear);
			catcher = new GameObject("Gear Puzzle").AddComponent<Catcher>();
			catcher.m_want = gear;
			// With Automatic set and the Catcher as User, the gear's slot is expected to report it
			// through AutoUser after settling.
			ItemCatcher itemCatcher = catcher.gameObject.AddComponent<ItemCatcher>();
			itemCatcher.Automatic = true;
			itemCatcher.User = catcher;
		});
		EngineHost.Run(0.5f);
		Assert.NotNull(Slot(gear).AutoUser);
		// Tapping the slot hands the gear to the catcher inside the tap and never selects it.
		Game.Tap(Slot(gear).gameObject);
		Assert.Same(gear, catcher.m_got);
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);

		// Once the catcher is destroyed and frames have run, the slot drops its AutoUser, and a
		// tap falls back to ordinary selection.
		Object.Destroy(catcher.gameObject);
		EngineHost.Run(0.5f);
		Assert.Null(Slot(gear).AutoUser);
		Game.Tap(Slot(gear).gameObject);
		Assert.Same(gear, InventoryDisplay.CurrentlySelectedItem);
	}

	[Fact]
	public void D3_Browse_HoverNamesOwnedOrSoughtItemScrollHidesASlot()
	{
		StateBool gotKey = Bool("got key"), gotGem = Bool("got gem"), seekGem = Bool("seek gem");
		// The key is owned; the gem is only sought, with its hotspot in the scene and an
		// HOHintGiver present.
		InventoryItem key = Item("Key", gotKey), gem = Item("Gem", gotGem, null, seekGem);
		gotKey.Value = seekGem.Value = true;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Tray(key, gem);
			Hotspot("Gem", new Vector3(0, 200, 0), new StateBool[0], Queue("Take gem", Get(gem, gotGem)));
			new GameObject("HOHintGiver").AddComponent<HOHintGiver>();
		});
		// After Scroll Left, the sought gem sits on the left side, to the left of the key.
		Game.Tap(GameObject.Find("Scroll Left"));
		EngineHost.Run(0.5f);
		Assert.True(Slot(gem).OnLeft);
		Assert.True(Slot(gem).transform.position.x < Slot(key).transform.position.x);
		// Hovering with the button up names the slot: an owned item by m_name, a sought one by
		// m_seekName.
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(Slot(key).transform.position), false);
		EngineHost.Run(0.5f);
		Assert.Equal("Key", Tip());
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(Slot(gem).transform.position), false);
		EngineHost.Run(0.5f);
		Assert.Equal("find Gem", Tip());

		Game.Tap(GameObject.Find("Scroll Right"));
		EngineHost.Run(0.5f);
		// Scroll Right hides whichever slot has the larger AcquirementOrder: its icon goes off and
		// it moves to Layer.IgnoreRaycast, and exactly one of the two icons stays shown.
		InventoryDisplayItem first = Slot(key).AcquirementOrder > Slot(gem).AcquirementOrder ? Slot(key) : Slot(gem);
		Assert.False(first.m_icon.renderer.enabled);
		Assert.Equal(Layer.IgnoreRaycast, first.gameObject.layer);
		Assert.Single(new[] { Slot(key), Slot(gem) }, s => s.m_icon.renderer.enabled);
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(Slot(gem).transform.position), false);
		EngineHost.Run(0.5f);
		Assert.Equal("find Gem", Tip());
	}

	[Fact]
	public void D4_ItemParade_CollectsEachItemThenSetsDoneAndLeaves()
	{
		StateBool gotRing = Bool("got ring"), gotCup = Bool("got cup"), done = Bool("parade done");
		InventoryItem ring = Item("Ring", gotRing), cup = Item("Cup", gotCup);
		Game.StartAs("Alice");
		// The exit scene needs nothing but a Node, so m_exitNode has a level to load.
		EngineHost.RegisterScene("Chapter 2", delegate { new GameObject("Node").AddComponent<Node>(); });
		AnimationClip pop = new AnimationClip();
		pop.name = "pop";
		pop.length = 0.3f;
		GameObject prefab = EngineHost.Prefab("ParadeItem", typeof(Sprite), typeof(BoxCollider), typeof(ItemParadeItem));
		// The prefab and the parade both carry the 0.3 s "pop" clip.
		prefab.AddComponent<Animation>().clip = pop;
		GameObject reward = null;
		Game.Play(delegate
		{
			Tray(ring, cup);
			reward = new GameObject("Reward Banner");
			GameObject parade = new GameObject("Parade");
			parade.AddComponent<Animation>().clip = pop;
			// Each pair's m_stateVariable is that item's got variable, so the items are given by
			// setting those variables.
			Add<ItemParade>(parade, "m_items", new[] { ring, cup }.Select(i => new ItemParadePair { item = i, largeSprite = UV(300), m_stateVariable = i.m_enablers[0] }).ToArray(),
				"m_itemPrefab", prefab.GetComponent<Sprite>(), "m_children", new[] { reward }, "m_appearSFX", new AudioClip[0],
				"m_setToTrueWhenDone", new[] { done }, "m_exitNode", "Chapter 2", "m_maxItemSpriteSize", new Vector2(100, 100), "m_exitNodeDelay", 2f);
		});
		// The reward banner is one of m_children and stays hidden until the parade starts.
		Assert.False(reward.activeSelf);
		ItemParade.StartItemParade();
		// By 0.2 s in, the banner shows and SkippableLockout is active.
		EngineHost.Run(0.2f);
		Assert.True(reward.activeSelf);
		Assert.True(SkippableLockout.Active);
		// By 2.5 s both items are owned, and 0.7 s later both icons show in the tray, yet done is
		// still false.
		EngineHost.Run(2.3f);
		Assert.True(gotRing.Value && gotCup.Value);
		EngineHost.Run(0.7f);
		Assert.True(Slot(ring).m_icon.renderer.enabled && Slot(cup).m_icon.renderer.enabled);
		Assert.False(done.Value);

		// Three more seconds cover the 2 s m_exitNodeDelay: done is set, the lockout is released
		// and "Chapter 2" has loaded.
		EngineHost.Run(3f);
		Assert.True(done.Value);
		Assert.False(SkippableLockout.Active);
		Assert.Equal("Chapter 2", Application.loadedLevelName);
	}

	[Fact]
	public void D5_HiddenObjects_SoughtOnTheLeftWhileAHintGiverIsHereFoundMovesRight()
	{
		StateBool gotGem = Bool("got gem"), seekGem = Bool("seek gem"), gotCoin = Bool("got coin"), seekCoin = Bool("seek coin");
		InventoryItem gem = Item("Gem", gotGem, null, seekGem), coin = Item("Coin", gotCoin, null, seekCoin);
		// Both items are sought and neither is owned; only the gem has a hotspot in this scene.
		seekGem.Value = seekCoin.Value = true;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Tray(gem, coin);
			// States [none, gotGem] pair with queues [take gem, null], so the hotspot acts only
			// until the gem is owned.
			Hotspot("Gem", new Vector3(0, 200, 0), new[] { gotGem }, Queue("Take gem", Get(gem, gotGem)), null);
			new GameObject("HOHintGiver").AddComponent<HOHintGiver>();
		});
		EngineHost.Run(1f);
		// With a hint giver present, the tab is forced to show. The gem, collectable here, is on
		// the left, visible and on Layer.Default. The coin has no hotspot, so it is not
		// collectable here and sits on Layer.IgnoreRaycast.
		Assert.True(InventoryTab.ForceShow);
		Assert.True(Slot(gem).OnLeft && Slot(gem).CollectableHere && Slot(gem).m_icon.renderer.enabled);
		Assert.Equal(Layer.Default, Slot(gem).gameObject.layer);
		Assert.False(Slot(coin).CollectableHere);
		Assert.Equal(Layer.IgnoreRaycast, Slot(coin).gameObject.layer);

		// Once taken, the gem moves right, past x 0. Its hotspot, now in the null-queue state,
		// goes to Layer.IgnoreRaycast.
		Game.Tap(GameObject.Find("Gem"));
		EngineHost.Run(1.5f);
		Assert.True(gotGem.Value);
		Assert.False(Slot(gem).OnLeft);
		Assert.True(Slot(gem).transform.position.x > 0);
		Assert.Equal(Layer.IgnoreRaycast, GameObject.Find("Gem").layer);
	}

	static void Challenge(string name, string hint, string location, StateBool done, params ChallengeNode[] prerequisites)
	{
		// Builds a ChallengeNode with its hint, location, one completion variable and
		// prerequisites, and registers it under ChallengeGraph.kResourcesFolder by name. The facts
		// call this after Game.StartAs and before Game.Play.
		ChallengeNode node = ScriptableObject.CreateInstance<ChallengeNode>();
		node.name = name;
		TitleScene.Set(node, "m_hint", hint);
		TitleScene.Set(node, "m_location", location);
		TitleScene.Set(node, "m_vars", new List<StateBool> { done });
		TitleScene.Set(node, "m_prerequisites", new List<ChallengeNode>(prerequisites));
		EngineHost.RegisterResource(ChallengeGraph.kResourcesFolder + "/" + name, node);
	}

	[Fact]
	public void E1_HintButton_FullMeterShowsTheChallengeHintHereAndEmptiesThenRepeatsIt()
	{
		StateBool key = Bool("got key"), lab = Bool("lab done");
		Game.StartAs("Alice");
		// Two open challenges: "Lab", located in TitleScene.kStartScene where Play puts the
		// player, and "Get Key", located in "Cellar".
		Challenge("Get Key", "Look under the mat", "Cellar", key);
		Challenge("Lab", "Mix the potion", TitleScene.kStartScene, lab);
		Game.Play(delegate { Tray(); });
		GameObject button = GameObject.Find("Hint Button");
		// A full meter gives the hint of the challenge located here, "Mix the potion", and the
		// meter is emptied within the same tap.
		HintStatus.Fullness = 1f;
		Game.Tap(button);
		Assert.Equal("Mix the potion", HintDisplay.CurrentHint);
		Assert.InRange(HintStatus.Fullness, 0f, 0.01f);
		EngineHost.Run(1f);
		Assert.Equal("Mix the potion", Tip());

		// Seven seconds after showing, the tip has faded; a tap on the empty meter shows the same
		// hint again.
		EngineHost.Run(6f);
		Assert.Null(Tip());
		Game.Tap(button);
		EngineHost.Run(1f);
		Assert.Equal("Mix the potion", Tip());

		// With "Lab" done, the remaining challenge's hint is given even though its location is
		// "Cellar", and no exception is logged along the way.
		lab.Value = true;
		HintStatus.Fullness = 1f;
		Game.Tap(button);
		Assert.Equal("Look under the mat", HintDisplay.CurrentHint);
		Assert.DoesNotContain(EngineHost.LogLines, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void E1_HintMeter_FillsOverTheTimeTheLongHintOptionStretches()
	{
		Game.StartAs("Alice");
		Game.Play(delegate { Tray(); });
		// The HintStatus comes with the HUD, so the first one found is the one behind Fullness.
		HintStatus status = (HintStatus)Object.FindObjectsOfType(typeof(HintStatus))[0];
		// With m_secondsToFill at 4, two seconds fill about half the meter.
		status.m_secondsToFill = 4f;
		HintStatus.Fullness = 0f;
		EngineHost.Run(2f);
		Assert.InRange(HintStatus.Fullness, 0.45f, 0.55f);
		// With the long-hint option on, two seconds fill only 0.13 to 0.2, so a full fill now
		// takes between 10 s (2 / 0.2) and about 15 s (2 / 0.13).
		OptionBool longHints = ScriptableObject.CreateInstance<OptionBool>();
		longHints.Value = true;
		TitleScene.Set(status, "m_longHintOption", longHints);
		HintStatus.Fullness = 0f;
		EngineHost.Run(2f);
		Assert.InRange(HintStatus.Fullness, 0.13f, 0.2f);
	}

	[Fact]
	public void E2_HiddenObjectHint_MarksAnAvailableObjectElseFallsThroughToTheChallenge()
	{
		StateBool gotGem = Bool("got gem"), seekGem = Bool("seek gem"), done = Bool("ho done");
		InventoryItem gem = Item("Gem", gotGem, null, seekGem);
		seekGem.Value = true;
		Game.StartAs("Alice");
		// A challenge with no location, for the hint to fall back on.
		Challenge("Find All", "Search the shelves", null, done);
		Game.Play(delegate
		{
			Tray(gem);
			Hotspot("Gem", new Vector3(120, 200, 0), new[] { gotGem }, Queue("Take gem", Get(gem, gotGem)), null);
			// HintPrefab is what the hint giver clones; its copy is found by the "(Clone)" suffix
			// on its name.
			Add<HOHintGiver>(new GameObject("HOHintGiver"), "HintPrefab", EngineHost.Prefab("Hint Ring"));
		});
		EngineHost.Run(0.5f);
		// After settling, the HOHintGiver rather than a challenge is the registered hint user.
		Assert.IsType<HOHintGiver>(HintStatus.RegisteredHintUser);
		HintStatus.Fullness = 1f;
		// A full meter puts a ring on the gem's hotspot at (120, 200) with z -2000, empties the
		// meter and shows no text hint.
		HintStatus.PressedHintButton();
		GameObject ring = GameObject.Find("Hint Ring(Clone)");
		Assert.Equal(new Vector3(120, 200, -2000), ring.transform.position);
		Assert.Equal(0f, HintStatus.Fullness);
		Assert.Null(HintDisplay.CurrentHint);
		// Pressed again with the meter empty, the button plays "unready" instead.
		HintStatus.PressedHintButton();
		Assert.True(Playing("unready"));

		// Once the gem is taken nothing sought is left here, so the next full press falls through
		// to the challenge's hint, and the earlier ring is still the only one.
		Game.Tap(GameObject.Find("Gem"));
		EngineHost.Run(1f);
		HintStatus.Fullness = 1f;
		HintStatus.PressedHintButton();
		Assert.Equal("Search the shelves", HintDisplay.CurrentHint);
		Assert.Single(Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>(), g => g.name == "Hint Ring(Clone)");
	}

	[Fact]
	public void B3_ClickLauncher_RunsTheQueueOfTheStateAndMarksItsItemsAvailable()
	{
		StateBool opened = Bool("drawer opened"), gotKnife = Bool("got knife"), seekKnife = Bool("seek knife");
		InventoryItem knife = Item("Knife", gotKnife, null, seekKnife);
		seekKnife.Value = true;
		GameObject drawer = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			Tray(knife);
			// States [none, opened, gotKnife] pair with queues [Open, Take knife, null]: the first
			// tap opens, the second takes, and the third state has no queue.
			drawer = Hotspot("Drawer", new Vector3(0, 100, 0), new[] { opened, gotKnife },
				Queue("Open", SetTrue(opened)), Queue("Take knife", Get(knife, gotKnife)), null);
		});
		EngineHost.Run(0.5f);
		// Before opening, the launcher reports the knife as Eventual: it can come from here, but
		// not from the next tap.
		Assert.Equal(ItemManager.ItemStatus.Eventual, drawer.GetComponent<ClickLauncher>().GetItemStatus(knife));
		// The first tap only opens the drawer; the knife becomes Immediate and its slot
		// CollectableHere.
		Game.Tap(drawer);
		Assert.True(opened.Value);
		Assert.False(gotKnife.Value);
		Assert.Equal(ItemManager.ItemStatus.Immediate, drawer.GetComponent<ClickLauncher>().GetItemStatus(knife));
		Assert.True(Slot(knife).CollectableHere);

		// The second tap takes the knife. With the null-queue state reached, the drawer goes to
		// Layer.IgnoreRaycast and no longer offers the knife.
		Game.Tap(drawer);
		Assert.True(gotKnife.Value);
		Assert.Equal(Layer.IgnoreRaycast, drawer.layer);
		Assert.Equal(ItemManager.ItemStatus.None, drawer.GetComponent<ClickLauncher>().GetItemStatus(knife));
	}
}
