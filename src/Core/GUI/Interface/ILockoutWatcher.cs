/*
 * Callbacks for when a lockout turns on and when it turns off.
 */
using UnityEngine;

public interface ILockoutWatcher
{
	void OnLockoutEnable();
	void OnLockoutDisable();
}
