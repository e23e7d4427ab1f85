// The engine's part for the game: the HUD prefab Node loads from Resources/GameInitPrefabs on the first game node, and
// the start scene Play loads (one item, one lock, one puzzle and a hint), as Unity's editor would have saved them.
using System.Linq;
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// Builds the shared assets first, because the key, the challenge and the scene all refer to
	/// the same three state bools. It then registers a delegate that builds the start scene from
	/// those objects.
	/// </summary>
	public static void Register()
	{
		// Each Variable call also registers its bool as a resource under StateManager's folder by
		// its own name, so the state system can find it by that name.
		StateBool gotKey = Variable("got key"), lockOpen = Variable("lock open"), lampsLit = Variable("lamps lit");
		InventoryItem key = ScriptableObject.CreateInstance<InventoryItem>();
		key.name = key.m_name = key.m_seekName = "Key";
		key.m_icon = UV(50);
		key.m_enablers = new[] { gotKey };
		key.m_disablers = new[] { lockOpen };
		key.m_seekers = new StateBool[0];
		ChallengeNode challenge = ScriptableObject.CreateInstance<ChallengeNode>();
		challenge.name = "Light the lamps";
		// ChallengeNode keeps its hint, location and vars in protected serialized fields, so they
		// are set by field name through TitleScene.Set.
		TitleScene.Set(challenge, "m_hint", "Take the key, open the lock, then light all nine lamps.");
		// Because this location is the start scene, ChallengeGraph.GetChallenge returns this node
		// first when asked for that location while the node is open.
		TitleScene.Set(challenge, "m_location", TitleScene.kStartScene);
		// With lampsLit as its only var, Complete turns true once the lamps puzzle sets it, which
		// closes the challenge for the hint system.
		TitleScene.Set(challenge, "m_vars", new System.Collections.Generic.List<StateBool> { lampsLit });
		// Under ChallengeGraph's folder the node is found by AllNodes. With no prerequisites it is
		// also the graph's Root, and PrerequisitesComplete is always true for it.
		EngineHost.RegisterResource(ChallengeGraph.kResourcesFolder + "/" + challenge.name, challenge);
		// The HUD's inventory list holds a single item, the key.
		EngineHost.RegisterResource("GameInitPrefabs/HUD", Hud(key));

		EngineHost.RegisterScene(TitleScene.kStartScene, delegate
		{
			new GameObject("Node", typeof(Node));
			TitleScene.Camera();

			// This spot's MetaState moves to state 1 once gotKey is true.
			GameObject keySpot = Hotspot("Key", -300, 100, gotKey);
			keySpot.AddComponent<Sprite>().SetSpriteUV(UV(60));
			// The queue index is the state index. State 0 gets the pick-up queue, and the trailing
			// null becomes a LaunchInfo with no queue for state 1, so the spot has nothing to
			// launch after the key is taken.
			Launcher(keySpot, Queue(Action<GetItemAction>("m_sprite", keySpot.GetComponent<Sprite>(), "m_item", key, "m_stateVar", gotKey)), null);

			PopupMessage locked = ScriptableObject.CreateInstance<PopupMessage>();
			locked.key = "It is locked. A key would open it.";
			GameObject lockSpot = Hotspot("Lock", 300, 100, lockOpen);
			// Before the lock opens, a plain click only shows the locked message.
			Launcher(lockSpot, Queue(Action<ShowPopupMessageAction>("m_popupMessage", locked)), null);
			ItemClickLauncher useKey = lockSpot.AddComponent<ItemClickLauncher>();
			useKey.m_item = key;
			// Using the key on the lock runs a queue that sets lockOpen. That same bool is the
			// condition of the lamps' state 1.
			useKey.m_actionQueue = Queue(Sets(lockOpen));
			useKey.m_info = new[] { new LinkedBool { val = true }, new LinkedBool() };

			// Lights out, 3x3 at 80 apart: playable once the lock is open, done once every lamp is lit.
			GameObject lamps = new GameObject("Lamps");
			lamps.AddComponent<MetaState>().m_states = new[] { new MetaStateInfo(), When(lockOpen), When(lampsLit) };
			LightsOutPuzzle puzzle = lamps.AddComponent<LightsOutPuzzle>();
			// Solving sets lampsLit, the only var of the challenge registered above, so finishing
			// the puzzle also completes that challenge.
			puzzle.m_actionQueueOnCompleted = Queue(Sets(lampsLit));
			puzzle.Buttons = new LightsOutButton[9];
			for (int i = 0; i < 9; i++)
			{
				GameObject lamp = TitleScene.Child(lamps, "Lamp " + i, typeof(BoxCollider), typeof(Sprite), typeof(LightsOutButton));
				// The lamps form a row-major 3x3 grid, 80 apart, with the top row at y 130. Lamp 5
				// is column 2, row 1, so x = -80 + 160 = 80 and y = 130 - 80 = 50.
				lamp.transform.position = new Vector3(-80 + 80 * (i % 3), 130 - 80 * (i / 3), 0);
				lamp.GetComponent<BoxCollider>().size = new Vector3(60, 60, 1);
				lamp.GetComponent<Sprite>().m_spriteUV = UV(60);
				puzzle.Buttons[i] = lamp.GetComponent<LightsOutButton>();
			}
			// Connections need a second pass because every entry of Buttons must exist before any
			// neighbour list is built from it.
			for (int i = 0; i < 9; i++)
			{
				int lamp = i;
				// The indexed Where overload passes each button's index as other. A lamp is never
				// its own neighbour (distance 0), so centre lamp 4 connects to 1, 3, 5 and 7, and
				// corner lamp 0 connects only to 1 and 3.
				puzzle.Buttons[i].ConnectedButtons = puzzle.Buttons.Where((b, other) => Neighbours(lamp, other)).ToArray();
			}
		});
	}

	/// <summary>
	/// Manhattan distance between grid cells, with column a % 3 and row a / 3. Indexes 2 and 3 are
	/// consecutive but sit at opposite row ends (distance 2 + 1 = 3), so they are not neighbours
	/// and the grid does not wrap.
	/// </summary>
	static bool Neighbours(int a, int b)
	{
		return Mathf.Abs(a % 3 - b % 3) + Mathf.Abs(a / 3 - b / 3) == 1;
	}

	// The in-game HUD holding items: hint meter and button, completion fanfare, the inventory tab and tray with its
	// scroll buttons and the cursor follower a selected item rides on, and the button that opens the in-game menu.
	public static GameObject Hud(params InventoryItem[] items)
	{
		// DontDestroyOnLoad keeps the HUD root, and with it every child, across level loads.
		GameObject root = EngineHost.Prefab("HUD", typeof(DontDestroyOnLoad));
		TitleScene.Configure(TitleScene.Child(root, "HintStatus", typeof(HintStatus)), "m_longHintOption", ScriptableObject.CreateInstance<OptionBool>(), "m_unreadySFX", Clip("unready"));
		TitleScene.Child(root, "HintDisplay", typeof(HintDisplay));
		GameObject hint = Button(root, "Hint Button", 450, -250, 80, 80, typeof(GameGUIItem));
		GameObject label = TitleScene.Child(hint, "Label", typeof(MeshRenderer), typeof(TextMesh));
		label.GetComponent<TextMesh>().font = new Font { material = new Material((Shader)null) };
		TitleScene.Set(hint.AddComponent<SimpleHintButton>(), "m_label", label.AddComponent<Local3dText>());
		TitleScene.Child(root, "Fanfare", typeof(CompletionFanfare)).GetComponent<CompletionFanfare>().m_duration = 0.5f;
		Button(root, "Menu Button", -450, 330, 100, 50, typeof(Button3D)).AddComponent<MenuButton>();

		// One 0.5 s clip serves the tab, the new-item tip and InventoryTab's raising animation.
		AnimationClip raise = new AnimationClip();
		raise.name = "raise";
		raise.length = 0.5f;
		GameObject tab = TitleScene.Child(root, "InventoryTab", typeof(Animation));
		tab.animation.clip = raise;
		PixelCorrectSpriteText tip = TitleScene.Child(tab, "Tip", typeof(PixelCorrectSpriteText)).GetComponent<PixelCorrectSpriteText>();
		tip.Font = Font();
		GameObject newTip = TitleScene.Child(tab, "New Tip", typeof(Animation));
		newTip.animation.clip = raise;
		TitleScene.Set(tab.AddComponent<InventoryTab>(), "m_raisingAnimation", raise);
		TitleScene.Configure(tab, "m_tooltipTextDisplay", tip, "m_largeItemSizeParameter", 1f, "m_stayUpDuration", 2f, "m_newTipAnimation", newTip.animation);

		// The slot is a separate prefab that InventoryDisplay receives as its item display prefab.
		// Its 96x96 collider matches the scroll buttons' height.
		GameObject slot = EngineHost.Prefab("Slot", typeof(BoxCollider), typeof(InventoryDisplayItem));
		slot.GetComponent<BoxCollider>().size = new Vector3(96, 96, 1);
		slot.GetComponent<InventoryDisplayItem>().m_icon = TitleScene.Child(slot, "Icon", typeof(Sprite)).GetComponent<Sprite>();
		InventoryItemList list = ScriptableObject.CreateInstance<InventoryItemList>();
		list.m_inventoryItems = items;
		GameObject tray = TitleScene.Child(root, "Tray");
		tray.transform.position = new Vector3(0, -330, 0);
		GameObject follower = TitleScene.Child(root, "Follower", typeof(CursorFollower));
		// The cursor follower starts hidden.
		follower.SetActive(false);
		// The tray and both scroll buttons share the row y = -330, with the buttons flanking it at
		// x -380 and 380.
		GameObject left = Button(root, "Scroll Left", -380, -330, 40, 96, typeof(GameGUIItem)), right = Button(root, "Scroll Right", 380, -330, 40, 96, typeof(GameGUIItem));
		// Only the left button is configured, with a step of -1. The right one keeps
		// InventoryScrollButton's default step.
		TitleScene.Set(left.AddComponent<InventoryScrollButton>(), "m_step", -1);
		right.AddComponent<InventoryScrollButton>();
		TitleScene.Configure(TitleScene.Child(root, "InventoryDisplay", typeof(InventoryDisplay)), "m_itemList", list, "m_itemDisplayPrefab", slot.GetComponent<InventoryDisplayItem>(),
			"m_inventoryItemCursorFollower", follower.GetComponent<CursorFollower>(), "m_itemsParent", tray.transform, "m_inventoryScrollLeft", left.GetComponent<InventoryScrollButton>(),
			"m_inventoryScrollRight", right.GetComponent<InventoryScrollButton>(), "m_pickupParticles", EngineHost.Prefab("Pickup", typeof(ParticleEmitter)),
			"m_getItemSound", new[] { Clip("get") }, "m_cancelItemSound", Clip("cancel"), "m_minTrayWidth", 300f, "m_maxTrayWidth", 600f, "m_separate", true);
		return root;
	}

	// A HUD button: a collider of the given size at (x, y) with a renderer that the GameGUIItem shows and hides.
	static GameObject Button(GameObject root, string name, float x, float y, float width, float height, System.Type item)
	{
		GameObject go = TitleScene.Child(root, name, typeof(MeshRenderer), typeof(BoxCollider), item);
		go.transform.position = new Vector3(x, y, 0);
		go.GetComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return go;
	}

	// A spot the player taps: state 1 once done is set; its ClickLauncher keeps a queue per state.
	static GameObject Hotspot(string name, float x, float y, StateBool done)
	{
		GameObject go = new GameObject(name, typeof(BoxCollider));
		go.transform.position = new Vector3(x, y, 0);
		go.GetComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		// State 0 is the default entry with no conditions. State 1 carries a single checker on
		// done.
		go.AddComponent<MetaState>().m_states = new[] { new MetaStateInfo(), When(done) };
		return go;
	}

	static void Launcher(GameObject go, params ActionQueue[] queues)
	{
		// Builds one LaunchInfo per argument, in order, so argument i is the queue for state i. A
		// null argument still takes its slot, with a null actionQueue.
		go.AddComponent<ClickLauncher>().m_queues = System.Array.ConvertAll(queues, q => new LaunchInfo { actionQueue = q });
	}

	static MetaStateInfo When(StateBool variable)
	{
		MetaStateInfo info = new MetaStateInfo();
		info.m_conditions = new[] { new StateVariableChecker { m_bool = variable } };
		return info;
	}

	static StateBool Variable(string name)
	{
		StateBool variable = ScriptableObject.CreateInstance<StateBool>();
		variable.name = name;
		// The resource path is the folder plus the bool's own name, spaces included.
		EngineHost.RegisterResource(StateManager.kResourcesFolder + "/" + name, variable);
		return variable;
	}

	public static ActionQueue Queue(params ActionQueueElement[] actions)
	{
		ActionQueue queue = new GameObject("Queue").AddComponent<ActionQueue>();
		// Every queue made here asks for the profile lock.
		queue.m_requiresProfileLock = true;
		queue.m_actions = actions;
		return queue;
	}

	static T Action<T>(params object[] fieldsAndValues) where T : Component
	{
		// Each action sits on its own GameObject named after its type, and its fields are set by
		// name from the alternating name/value list.
		GameObject go = new GameObject(typeof(T).Name, typeof(T));
		TitleScene.Configure(go, fieldsAndValues);
		return go.GetComponent<T>();
	}

	static SetStateVarsAction Sets(StateBool variable)
	{
		return Action<SetStateVarsAction>("m_sets", new[] { new StateVariableSetter { m_bool = variable } });
	}

	// A sprite font with the printable ASCII characters.
	public static SpriteFont Font()
	{
		SpriteFont font = ScriptableObject.CreateInstance<SpriteFont>();
		// Range(32, 95) yields codes 32 through 126: 95 glyphs, each 10 wide.
		font.m_chars = Enumerable.Range(32, 95).Select(c => new SpriteFont.SpriteChar { m_index = c, m_width = 10 }).ToArray();
		return font;
	}

	static SpriteUV UV(float size)
	{
		SpriteUV uv = ScriptableObject.CreateInstance<SpriteUV>();
		// The region is square with the given side, for example 60 by 60 for the key sprite and
		// the lamps.
		uv.size = new Vector2(size, size);
		return uv;
	}

	// A blank placeholder for a sound.
	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = 0.5f;
		return clip;
	}
}
