/*
 * Holds localizable alert text and a check of Application.internetReachability. NotReachable logs
 * a message and returns false; any other reachability, including carrier data only, returns true.
 */
using UnityEngine;

[AddComponentMenu("Scripts/InternetChecker")]
public class InternetChecker : MonoBehaviour
{
	[Localizable]
	public const string kInternetRequiredForBrowserErrorHeader = "Unable to open page";

	[Localizable]
	public const string kInternetRequiredForBrowserErrorBody = "You have to enable an internet connection in order to open this webpage.";

	[Localizable]
	public const string kOkKey = "Ok";

	public static bool TellMeIfTheresInternetAndShowAnAlertIfNot()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("No internet connection found, did not open webpage");
			return false;
		}
		return true;
	}
}
