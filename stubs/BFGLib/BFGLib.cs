// Stand-in for the Big Fish Games SDK (bfgLib): analytics calls are logged, service pages are logged as
// opened, the player has not rated the game, and no purchase is ever reported.
using UnityEngine;

public static class BFGLibSettings
{
	public static bool EnableBFGLib
	{
		get { return true; }
	}
}

public static class BFGLib
{
	public static bool AlreadyRated
	{
		get { return false; }
	}

	static void Log(string call)
	{
		Debug.Log("BFGLib: " + call);
	}

	public static void FlurryEvent(string eventName) { Log("FlurryEvent " + eventName); }
	public static void ShowTermsOfUse() { Log("ShowTermsOfUse"); }
	public static void ShowPrivacyPolicy() { Log("ShowPrivacyPolicy"); }
	public static void ShowSupport() { Log("ShowSupport"); }
	public static void ShowMoreGames() { Log("ShowMoreGames"); }
	public static void LogTellAFriendTapped() { Log("LogTellAFriendTapped"); }
	public static void SendFriendTell() { Log("SendFriendTell"); }
	public static void LogOptionsShown() { Log("LogOptionsShown"); }
	public static void LogMainMenuShown() { Log("LogMainMenuShown"); }
	public static void LogPurchaseMainMenuShown() { Log("LogPurchaseMainMenuShown"); }
	public static void LogPurchasePayWallShown(string placement) { Log("LogPurchasePayWallShown " + placement); }
	public static void LogRateMainMenuCanceled() { Log("LogRateMainMenuCanceled"); }
	public static void RatingOpportunity() { Log("RatingOpportunity"); }
}
