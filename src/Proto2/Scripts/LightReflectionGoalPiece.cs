/*
 * Spawns a reflection effect where light reaches the goal and returns -1 rather than another
 * direction.
 */
using UnityEngine;

[AddComponentMenu("Activity/Light Reflection/Goal Piece")]
public class LightReflectionGoalPiece : LightReflectionPiece
{
   public override int InputLightFrom(int a_nDirection, GameObject a_CReflectionPrefab)
   {
	  // Adding 4 keeps the index non-negative, e.g. Direction 1 and input 3 give index 2.
	  m_CReflection = Instantiate(a_CReflectionPrefab,ReflectEffectLocation[(Direction - a_nDirection + 4) % 4].position,Quaternion.Euler(0.0f,0.0f,-90.0f * a_nDirection + 180.0f)) as GameObject;
      return -1;
   }
}
