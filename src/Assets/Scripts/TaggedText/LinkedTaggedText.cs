/*
 * Pairs a TaggedText with a meta-state ID exposed as StateID.
 */
using UnityEngine;

[System.Serializable]
public class LinkedTaggedText : IMetaStateLinked
{
	public int msiID;
	public TaggedText text;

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
