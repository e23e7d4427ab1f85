/*
 * Light source tile: it emits only when asked with -1, sending light out along its own facing, and
 * always spawns its effect.
 */
using UnityEngine;

[AddComponentMenu("Activity/Light Reflection/Start Piece")]
public class LightReflectionStartPiece : LightReflectionPiece {
	public override int InputLightFrom(int a_nDirection, GameObject a_CReflectionPrefab)
	{
		m_CReflection = Instantiate(a_CReflectionPrefab, ReflectEffectLocation[0].position, Quaternion.Euler(0, 0, -90 * Direction)) as GameObject;

		return a_nDirection == -1 ? Direction : -1;
	}
}
