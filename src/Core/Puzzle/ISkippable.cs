/*
 * Lets something be skipped with one call that takes no arguments.
 */
using UnityEngine;

public interface ISkippable
{
	void Skip();
}
