/*
 * Turns a needle about its z axis toward an angle set by Value between the min and max angles,
 * with optional random wobble. Awake fills a 256-entry noise table that Update samples through a
 * steadily advancing parameter. JumpTo snaps the needle at once.
 */
using UnityEngine;

[AddComponentMenu("Activity/Steam Pipes/Gauge")]
public class SteampipeGauge : MonoBehaviour
{
	[SerializeField] protected float m_value;
	[SerializeField] protected float m_minAngle;
	[SerializeField] protected float m_maxAngle;
	[SerializeField] protected float m_seekSpeed;
	[SerializeField] protected bool m_waver;
	[SerializeField] protected float m_waverAmplitude;
	[SerializeField] protected float m_waverSpeed;

	protected float[] m_noise;
	protected float m_noiseParam;
	protected float m_angle;

	public bool Waver { get { return m_waver; } set { m_waver = value; } }
	public float Value { get { return m_value; } set { m_value = value; } }

	public void JumpTo(float value)
	{
		Value = value;
		// Mathf.Lerp clamps Value to 0..1, so with angles 0 and 90 a Value of 0.5 gives 45.
		m_angle = Mathf.Lerp(m_minAngle, m_maxAngle, Value);
		transform.localEulerAngles = new Vector3(0, 0, m_angle);
	}

	protected void Awake()
	{
		InitNoise();
	}

	protected void Update()
	{
		m_noiseParam += Time.deltaTime * m_waverSpeed;
		float wavering = (Waver ? GetNoise(m_noiseParam) * m_waverAmplitude : 0);
		// The needle turns at most m_seekSpeed degrees per second toward the target.
		m_angle = Mathf.MoveTowards(m_angle, Mathf.Lerp(m_minAngle, m_maxAngle, Value) + wavering, m_seekSpeed * Time.deltaTime);
		transform.localEulerAngles = new Vector3(0, 0, m_angle);
	}

	protected void InitNoise()
	{
		m_noise = new float[256];
		for (int i = 0; i < m_noise.Length; ++i)
			m_noise[i] = Random.value * 2f - 1f;
	}

	protected float GetNoise(float t)
	{
		t %= m_noise.Length;
		int from = Mathf.FloorToInt(t);
		int to = Mathf.CeilToInt(t);
		float param = t - from;
		// For t = 255.4, from is 255 and to is 256, so the blend wraps to entry 0 and the noise
		// loops without a jump.
		return (to == m_noise.Length ? Mathf.SmoothStep(m_noise[from], m_noise[0], param) : Mathf.SmoothStep(m_noise[from], m_noise[to], param));
	}
}
