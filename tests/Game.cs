// Shared setup: a fresh data folder, the engine and the game's statics reset, the title scene loaded as the example does it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Everything here drives process-wide statics, which is why the assembly turns off test
/// parallelization.
/// </summary>
public static class Game
{
	public static string Data { get; private set; }

	public static IReadOnlyList<string> Lines
	{
		get { return EngineHost.GuiLines; }
	}

	public static string Mode
	{
		get { return SystemGUI.GetCurrentMode(); }
	}

	// A new data folder holding the given profiles, none of them last used.
	public static void NewData(params string[] profiles)
	{
		// Removes the previous test's folder so temp data does not pile up.
		if (Data != null && Directory.Exists(Data))
		{
			Directory.Delete(Data, true);
		}
		// A fresh GUID for each call keeps one test from seeing another's profiles.
		Data = Path.Combine(Path.GetTempPath(), "title-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		// The engine is reset before its data path is set, and statics are reset before profiles
		// are created, so CreateProfile starts from empty tables.
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Data;
		ResetStatics();
		foreach (string name in profiles)
		{
			ProfileManager.CreateProfile(name);
		}
	}

	public static void SetLastProfile(string name)
	{
		// The last-profile file holds nothing but the profile's name.
		File.WriteAllText(Path.Combine(Data, ProfileManager.kProfilesFolder, ProfileManager.kLastProfileFile), name);
	}

	public static string ProfileFolder(string name)
	{
		return Path.Combine(Data, ProfileManager.kProfilesFolder, ProfileManager.kProfileFolderPrefix + name);
	}

	// A new data folder with one profile, last used, and the title menu showing.
	public static void StartAs(string name, Action<GameObject> setUp = null)
	{
		NewData(name);
		SetLastProfile(name);
		Launch(setUp);
	}

	// A (re)start: engine and statics reset, same data folder; setUp may change the SystemGUI prefab before the scene loads.
	public static void Boot(Action<GameObject> setUp = null)
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Data;
		ResetStatics();
		// The scene is registered before it loads.
		TitleScene.Register();
		if (setUp != null)
		{
			// setUp edits the loaded prefab before the scene loads, so the scene's copy of
			// SystemGUI picks up the changes.
			setUp((GameObject)Resources.Load("TitleInitPrefabs/SystemGUI"));
		}
		EngineHost.LoadScene(TitleScene.kName);
	}

	public static void Launch(Action<GameObject> setUp = null)
	{
		Boot(setUp);
		// Two seconds of run time let the title menu finish appearing before any input.
		EngineHost.Run(2f);
	}

	public static void Click(string text)
	{
		EngineHost.Click(text);
		EngineHost.Run(1f);
	}

	public static void Type(string text)
	{
		EngineHost.Type(text);
		EngineHost.Run(1f);
	}

	public static void Key(KeyCode key)
	{
		EngineHost.Key(key);
		EngineHost.Run(1f);
	}

	public static SystemGUIMenu MainMenu(GameObject systemGui)
	{
		return systemGui.transform.Find("Main Menu").GetComponent<SystemGUIMenu>();
	}

	// With the title up, Play into the start scene: its Node and camera, then what build makes. The HUD's skip
	// button comes from GameInitPrefabs, as Node adds the in-game prefabs.
	public static void Play(System.Action build)
	{
		// The skip prefab is registered before Click("Play"), because Node looks it up when the
		// start scene loads.
		GameObject skip = EngineHost.Prefab("SkipButton", typeof(DontDestroyOnLoad), typeof(MeshRenderer), typeof(BoxCollider), typeof(SkipButton));
		skip.transform.position = new Vector3(450, -330, 0);
		skip.transform.localScale = new Vector3(100, 50, 1);
		EngineHost.RegisterResource("GameInitPrefabs/SkipButton", skip);
		EngineHost.RegisterScene(TitleScene.kStartScene, delegate
		{
			new GameObject("Node", typeof(Node));
			GameObject camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			camera.GetComponent<Camera>().orthographic = true;
			// A size of 384 makes the view 768 units tall, so the skip button at y -330 stays on
			// screen.
			camera.GetComponent<Camera>().orthographicSize = 384;
			camera.transform.position = new Vector3(0, 0, -1000);
			// build runs after Node and the camera exist, so it can rely on both.
			build();
		});
		Click("Play");
	}

	// A tap (press, release) where the main camera shows go.
	public static void Tap(GameObject go)
	{
		Vector3 at = Camera.main.WorldToScreenPoint(go.transform.position);
		EngineHost.SetMouse(at, true);
		// One frame between press and release lets the input be seen as a press and then a
		// release.
		EngineHost.Frame();
		EngineHost.SetMouse(at, false);
		EngineHost.Frame();
	}

	static void ResetStatics()
	{
		Set(typeof(Node), "s_titleInitDone", false);
		Set(typeof(Node), "s_gameInitDone", false);
		Set(typeof(Node), "s_currentNode", null);
		Set(typeof(ProfileManager), "s_currentProfile", null);
		Set(typeof(ProfileManager), "s_profiles", null);
		Set(typeof(ProfileManager), "s_profilesRoot", null);
		// Clear keeps the existing collection object, while Set replaces a field outright.
		Clear(typeof(ProfileManager), "s_dependents");
		Clear(typeof(UserProfile), "s_data");
		Set(typeof(ProfileLock), "s_held", null);
		Clear(typeof(StateManager), "s_vars");
		Clear(typeof(StateManager), "s_listeners");
		Clear(typeof(StateManager), "s_pending");
		Set(typeof(StateManager), "s_batching", 0);
		Set(typeof(OptionManager), "s_layers", null);
		Clear(typeof(OptionManager), "s_known");
		Clear(typeof(OptionManager), "s_listeners");
		Set(typeof(LocalText), "m_dictionary", null);
		Set(typeof(LocalText), "m_currentLanguageCode", null);
		SystemGUI.NotifyProfilesCorrupted = false;
		SystemGUI.LockGUI = false;
		GameGUIManager.Interactive = true;
		ProfileDeleteWindow.ProfileToDelete = null;
		Clear(typeof(SkipManager), "m_skippable");
		Set(typeof(Subtitles), "m_activeSubtitleCount", 0);
		ResetInventoryStatics();
	}

	// Inventory and hints: ItemManager's tables and events, the tray's and the hint meter's statics.
	static void ResetInventoryStatics()
	{
		Clear(typeof(ItemManager), "s_users");
		Clear(typeof(ItemManager), "s_dispensers");
		Set(typeof(ItemManager), "ItemAvailabilityChanged", null);
		Set(typeof(ItemManager), "ItemUsabilityChanged", null);
		Set(typeof(InventoryDisplay), "SelectedItemChanged", null);
		Set(typeof(InventoryDisplay), "m_ignoreRebuildRequests", false);
		InventoryDisplay.KeepCurrentItemSelected = false;
		InventoryDisplay.UsedSelectedItem = false;
		// The backing field of an auto-property is written directly, because the property offers
		// no setter to reach here.
		Set(typeof(InventoryDisplay), "<Hidden>k__BackingField", false);
		InventoryTab.ForceShow = InventoryTab.ForceHide = false;
		InventoryTab.LargeItemSizeParameterClamp = 0f;
		HintStatus.ResetStatus();
		HintStatus.RegisteredHintUser = null;
		Set(typeof(HintStatus), "s_hintPower", 0f);
		Set(typeof(HintDisplay), "m_currentHint", null);
		Set(typeof(HintDisplay), "m_showFanfare", false);
		Set(typeof(HOHintGiver), "<InstanceCount>k__BackingField", 0);
	}

	// A difficulty OptionSet, registered where a profile's saved option sets are found again.
	public static OptionSet Difficulty(string name, OptionBool expert, bool value)
	{
		OptionSet set = ScriptableObject.CreateInstance<OptionSet>();
		set.name = name;
		set.m_setters = new[] { new OptionSetter { m_bool = expert, m_value = value } };
		EngineHost.RegisterResource(OptionManager.kResourcesFolder + "/" + name, set);
		return set;
	}

	static FieldInfo Field(Type type, string name)
	{
		return type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
	}

	static void Set(Type type, string name, object value)
	{
		// A renamed or missing field makes Field return null, so this throws instead of quietly
		// skipping the reset.
		Field(type, name).SetValue(null, value);
	}

	static void Clear(Type type, string name)
	{
		object collection = Field(type, name).GetValue(null);
		collection.GetType().GetMethod("Clear").Invoke(collection, null);
	}
}
