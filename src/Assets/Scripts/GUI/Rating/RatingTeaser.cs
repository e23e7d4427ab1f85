using UnityEngine;


[AddComponentMenu("GUI/RatingTeaser")]
public class RatingTeaser : MonoBehaviour {
	[Localizable]
	public const string kNotNowText = "Not Now";
	[Localizable]
	public const string kRateText = "Rate";

	protected const string kAdapterClass = "com.torreno.primate.BFGLibAdapter";
	protected const string kAdapterMethod = "setCallbackNames";

	protected static RatingTeaser m_instance = null;

	public TaggedText m_teaserText;
	public GUISkin m_skin;
	public Rect m_boxRect;

	public string m_teaserScene;

	public static void ShowTeaser()
	{
		if(m_instance)
		{
			ReturnScene = Node.CurrentNode.NodeName;
			SystemGUI.SetStateStack(new string[0]);
			Showing = true;
			BFGLib.FlurryEvent("Rating teaser");

			SceneLoader.LoadSceneThroughWhite(m_instance.m_teaserScene);
		}
	}

	protected static bool Showing
	{
		get;
		set;
	}
	protected static string ReturnScene
	{
		get;
		set;
	}

	protected void Awake()
	{
		m_instance = this;
	}
	protected void OnDestroy()
	{
		m_instance = null;
	}

	protected virtual void Update()
	{
		if(Showing && Input.GetKeyDown(KeyCode.Escape))
		{
			StopShowing();
		}
	}

	protected void OnGUI()
	{
		if(!Showing)
			return;

		GUI.skin = m_skin;
		GUI.matrix = Screenx.AdjustedMatrix;

		GUILayout.BeginArea(m_boxRect, GUI.skin.box);

		GUILayout.Label(LocalText.Get(m_teaserText.text));

		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();

		if(GUILayout.Button(LocalText.Get(kNotNowText), GUILayout.MinWidth(m_boxRect.width / 3f)))
		{
			BFGLib.LogRateMainMenuCanceled();
			StopShowing();
		}

		GUILayout.FlexibleSpace();

		if(GUILayout.Button(LocalText.Get(kRateText), GUILayout.MinWidth(m_boxRect.width / 3f)))
		{
#if UNITY_ANDROID && !UNITY_EDITOR
			new AndroidJavaClass(kAdapterClass).CallStatic("rateApp", new object[] { gameObject.name, "AndroidRateCallback", "AndroidRateCallback" });
#endif
		}

		GUILayout.EndHorizontal();

		GUILayout.EndArea();
	}

	protected void StopShowing()
	{
		Showing = false;
		SceneLoader.LoadSceneThroughWhite(ReturnScene);
	}

	public void AndroidShowTeaser(string unused)
	{
		ShowTeaser();
	}
}
