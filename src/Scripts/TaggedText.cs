/*
 * An asset that holds a tag and a text string; StateChangeButton localizes the text for its label.
 */
using UnityEngine;

public class TaggedText : ScriptableObject {
	public string tag;
	public string text;
}
