/*
 * Makes a renderer flicker by changing its material alpha with smoothed random noise. Start fills
 * a 256-entry table with values in [-1, 1). Each Update moves a noise parameter forward by
 * deltaTime times speed, samples the table and sets base alpha plus scaled noise. FadeToColor only
 * changes the base color over time, so the flicker keeps running during a fade.
 */
using UnityEngine;
using System.Collections;

public class FlickeringLight : MonoBehaviour
{
    [SerializeField] protected Color m_baseColor = Color.white * 0.5f;	// base color of the light
    [SerializeField] protected float m_cutOff;	// points where the light will be turned off
    [SerializeField] protected float m_flickerAmplitude = 0.1f;	// amount to flicker by
    [SerializeField] protected float m_flickerSpeed = 1;	// speed at which to flicker
    
    protected float[] m_noise;	// predefined noise
    protected float m_noiseParam;	// parameter into noise function

    public Color LightColor
    {
        get { return m_baseColor; }
        set { m_baseColor = value; }
    }

    public void FadeToColor(Color newColor, float time)
    {
        StartCoroutine(FadeToColorCoroutine(newColor, time));    
    }

    protected void Start()
    {
        InitNoise();
    }

    protected void Update()
    {
        m_noiseParam += Time.deltaTime * m_flickerSpeed;
        // With the default base alpha of 0.5 and amplitude 0.1, alpha stays between 0.4 and 0.6.
        float alpha = m_baseColor.a + GetNoise(m_noiseParam) * m_flickerAmplitude;
		if (alpha < m_cutOff) {
			alpha = 0;
		}
		renderer.material.color = new Color(m_baseColor.r, m_baseColor.g, m_baseColor.b, alpha);
    }

    protected void InitNoise()
    {
        const int size = 256;
        m_noise = new float[size];
        for (int i = 0; i < m_noise.Length; i++) {
            m_noise[i] = Random.value * 2 - 1;
        }
    }

    protected float GetNoise(float t)
    {
        // The noise repeats every 256 units of the parameter.
        t %= m_noise.Length;
        int fl = Mathf.FloorToInt(t);
        int cl = Mathf.CeilToInt(t);
        float step = t - fl;
        // For t between 255 and 256, the ceiling is 256, so the code blends toward entry 0. For
        // example, t = 255.3 blends entries 255 and 0 at a weight of 0.3, which makes the wrap
        // seamless.
        if (cl == m_noise.Length) {
            return Mathf.SmoothStep(m_noise[fl], m_noise[0], step);
        }
        return Mathf.SmoothStep(m_noise[fl], m_noise[cl], step);
    }

    protected IEnumerator FadeToColorCoroutine(Color newColor, float time)
    {
        Color startColor = LightColor;
        for (float t = 0; t < time; t += Time.deltaTime) {
            LightColor = Color.Lerp(startColor, newColor, Mathf.InverseLerp(0, time, t));
            yield return 0;   
        }
        // The loop stops before t reaches time, and it is skipped when time is zero or less, so
        // this line sets the exact target.
        LightColor = newColor;
    }
}
