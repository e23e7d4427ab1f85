/*
 * Data asset pairing a LocalText key with an image for one popup message.
 */
using UnityEngine;

public class PopupMessage : ScriptableObject
{
	public string key;
	public Texture2D image;
}
