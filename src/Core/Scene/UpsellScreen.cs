// The freemium paywall scene. There is no store in this build, so nothing here unlocks anything: the screen
// leaves to the success scene only if its unlock options are already on.
public static class UpsellScreen
{
	public const string kSceneName = "Upsell";

	private static string s_successScene;
	private static string s_failureScene;
	private static OptionBool[] s_unlockOptions = new OptionBool[0];

	public static string SceneName
	{
		get { return kSceneName; }
	}

	public static void Configure(string successScene, string failureScene, OptionBool[] unlockOptions)
	{
		s_successScene = successScene;
		s_failureScene = failureScene;
		s_unlockOptions = unlockOptions;
	}

	public static float Leave()
	{
		foreach (OptionBool option in s_unlockOptions)
		{
			if (option == null || !option.Value)
			{
				return SceneLoader.LoadSceneThroughBlack(s_failureScene);
			}
		}
		return SceneLoader.LoadSceneThroughBlack(s_successScene);
	}
}
