/*
 * Pairs a target menu with the draw order that buttons pass when they register.
 */
using System;
using UnityEngine;

[Serializable]
public class SystemGUIMenuSignup {
	public SystemGUIMenu menu;
	public float drawOrder;
}
