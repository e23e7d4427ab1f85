/*
 * Callback for objects that must react when the language changes.
 */
using UnityEngine;

public interface IFontUser
{
	void LanguageChanged();
}
