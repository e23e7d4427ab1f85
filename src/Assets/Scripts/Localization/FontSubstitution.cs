/*
 * Holds, for one language and one original font, the replacement Font, the replacement SpriteFont
 * and a top-padding adjustment, all read-only.
 */
using UnityEngine;


public class FontSubstitution : ScriptableObject
{
	[SerializeField]
	protected Font    substituteFont;
	[SerializeField]
	protected int     topPadding;
	[SerializeField]
	protected SpriteFont substituteSpriteFont;


	public Font SubstituteFont
	{
		get
		{
			return substituteFont;
		}
	}

	public int TopPadding
	{
		get
		{
			return topPadding;
		}
	}

	public SpriteFont SubstituteSpriteFont
	{
		get
		{
			return substituteSpriteFont;
		}
	}
}
