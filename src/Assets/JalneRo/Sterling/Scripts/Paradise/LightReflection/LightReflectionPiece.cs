/*
 * A rotatable tile in a light-routing puzzle. A click turns it a quarter-turn with a timed slerp,
 * and the puzzle singleton recomputes the light before and after each turn. The puzzle traces
 * light by calling InputLightFrom, which maps the entry side through Connectivity to an exit side
 * and spawns a reflection effect.
 */
using UnityEngine;

[AddComponentMenu("Activity/Light Reflection/Piece")]
public class LightReflectionPiece : MonoBehaviour {

	public bool Fixed;
	public int[] Connectivity = { 0, 1, 2, 3 };
	public Transform[] ReflectEffectLocation;
	public float LensThickness;
	public float PieceWidth;

	// directions are clockwise beginning with up
	private int m_nDirection;
	private bool m_bTurning;

	protected GameObject m_CReflection;

	public int Direction { get { return m_nDirection; } set { m_nDirection = value; } }

	public void OnInputDown() {
		if (!Fixed && !m_bTurning) {
			StartCoroutine(Rotate());
		}
	}

	private System.Collections.IEnumerator Rotate() {
		// Clicks are ignored while the puzzle is in transition or inactive, and m_bTurning stays
		// false in that case.
		if (LightReflectionPuzzle.Instance.Transition || !LightReflectionPuzzle.Instance.Active) {
			yield break;
		}

		m_bTurning = true;

		LightReflectionPuzzle.Instance.UpdateLight();
		AudioManager.PlaySFX(LightReflectionPuzzle.Instance.RotationSound);

		// The direction cycles 0 to 3, and each step adds -90 degrees of z rotation to match the
		// clockwise numbering.
		m_nDirection = (m_nDirection + 1) % 4;

		Quaternion startAngle = transform.localRotation;
		Quaternion endAngle = Quaternion.Euler(0, 0, m_nDirection * -90);
	
		float t = 0.0f;
		while (t < LightReflectionPuzzle.Instance.RotateTime) {
			transform.localRotation = Quaternion.Slerp(startAngle, endAngle, t / LightReflectionPuzzle.Instance.RotateTime);
			yield return 0;
			t += Time.deltaTime;
		}

		transform.localRotation = endAngle;
		
		m_bTurning = false;

		LightReflectionPuzzle.Instance.UpdateLight();
	}

	public void RemoveLight() {
		if (m_CReflection != null) {
			DestroyImmediate(m_CReflection);
			m_CReflection = null;
		}
	}

	public virtual int InputLightFrom(int a_nDirection, GameObject a_CReflectionPrefab)
	{
		// This converts the world travel direction to the piece-local entry side. The +2 flips
		// travel into the side it enters from, and the +4 keeps the value non-negative. For
		// example, travel 1 on a piece at direction 0 gives (1+6)%4 = 3.
		int l_nDir = (a_nDirection - m_nDirection + 6) % 4;
		int l_nRef = Connectivity[l_nDir];

		RemoveLight();
		if (ReflectEffectLocation[l_nRef] != null)
			m_CReflection = Instantiate(a_CReflectionPrefab, ReflectEffectLocation[l_nRef].position, ReflectEffectLocation[l_nRef].rotation) as GameObject;

		// A piece that is still turning shows the effect but blocks the light.
		if (m_bTurning)
			return -1;

		// The exit is any other side in the same Connectivity group, rotated back to world space.
		// With the default {0,1,2,3} no two sides match, so the light stops.
		for (int a=0; a<Connectivity.Length; a++)
		{
			if (a != l_nDir && Connectivity[a] == l_nRef)
			{
				return (a + m_nDirection) % 4;
			}
		}

		return -1;
	}
}
