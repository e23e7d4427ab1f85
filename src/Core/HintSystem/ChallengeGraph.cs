using UnityEngine;

// The hint DAG: the ChallengeNode assets under Resources/Challenges. A challenge is open when it is not complete
// and its prerequisites are; hints go to the open challenge of the player's location, else to any open one.
public static class ChallengeGraph
{
	public const string kResourcesFolder = "Challenges";

	public static ChallengeNode Root
	{
		get { return System.Array.Find(AllNodes(), n => n.Prerequisites.Count == 0); }
	}

	public static ChallengeNode[] AllNodes()
	{
		return System.Array.ConvertAll(Resources.LoadAll(kResourcesFolder, typeof(ChallengeNode)), o => (ChallengeNode)o);
	}

	public static ChallengeNode GetChallenge()
	{
		return GetChallenge(null);
	}

	public static ChallengeNode GetChallenge(string locationName)
	{
		ChallengeNode open = null;
		foreach (ChallengeNode node in AllNodes())
		{
			if (node.Complete || !node.PrerequisitesComplete())
			{
				continue;
			}
			if (locationName != null && node.Location == locationName)
			{
				return node;
			}
			if (open == null || (open.Location == null && node.Location != null))
			{
				open = node;
			}
		}
		return open;
	}
}
