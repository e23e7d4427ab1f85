using UnityEngine;

[System.Serializable]
public class LaunchInfo : IMetaStateLinked
{
	public int msiID;
	public ActionQueue actionQueue;

	public int StateID
	{
		get
		{
			return msiID;
		}
		set
		{
			msiID = value;
		}
	}
}
