using UnityEngine;
using System.Collections;


/// <summary>
/// Wave whose x scale is the frequency, y scale the amplitude, and x offset the phase.
/// </summary>
public class WavelengthWave : MonoBehaviour
{
	// Initial wave attributes 
	public float Frequency; 
	public float Amplitude; 
	public float Phase;
	
	// Min and max wave attributes
    public float MinFrequency;
    public float MaxFrequency;
	public float MinAmplitude;
    public float MaxAmplitude;
	public float MinPhase;
    public float MaxPhase;
	
	// Time it takes for the wave to change in each transition (control presses)
	public float TransitionTime;
	
	// Start horizontal position of the wave
	float m_fStartPhase;
	
	void Start()
	{
		// The base x is captured before Phase is applied, so Phase stays an offset from it.
		m_fStartPhase = transform.position.x;
	
		transform.localScale = new Vector3(Frequency, Amplitude, 1f);
		transform.position += Vector3.right * Phase;
	}
	
	// Adjusts the frequency and updates the appearance in the manner
    public void AdjustFrequency(float a_fDelta)
    {
		// Each Adjust method clamps to its range and animates only when the value actually
		// changes, so presses at a limit do nothing.
		float l_fBeforeFrequency = Frequency;
		
		// Adjust by delta
        Frequency += a_fDelta;
		
		// Clamp frequency
        if (Frequency < MinFrequency)
            Frequency = MinFrequency;
        else if (Frequency > MaxFrequency)
            Frequency = MaxFrequency;

		// Update if changed
		if (Frequency != l_fBeforeFrequency)
        	StartCoroutine(UpdateAppearance());
    }
    
	// Adjusts the amplitude and updates the appearance in the manner
    public void AdjustAmplitude(float a_fDelta)
    {
		float l_fBeforeAmplitude = Amplitude;
		
		// Adjust by delta
        Amplitude += a_fDelta;
		
		// Clamp amplitude
        if (Amplitude < MinAmplitude)
            Amplitude = MinAmplitude;
        else if (Amplitude > MaxAmplitude)
            Amplitude = MaxAmplitude;

		// Update if changed
		if (Amplitude != l_fBeforeAmplitude)
        	StartCoroutine(UpdateAppearance());
    }
	
	// Adjusts the phase and updates the appearance in the manner
    public void AdjustPhase(float a_fDelta)
    {
		float l_fBeforePhase = Phase;
		
		// Adjust by delta
        Phase += a_fDelta;
		
		// Clamp phase
        if (Phase < MinPhase)
            Phase = MinPhase;
        else if (Phase > MaxPhase)
            Phase = MaxPhase;

		// Update if changed
		if (Phase != l_fBeforePhase)
        	StartCoroutine(UpdateAppearance());
    }
	
	// Updates the wave appearance according to the attributes
	public IEnumerator UpdateAppearance()
	{
		// Starts from the current transform, so a change made mid-transition continues from
		// wherever the wave is.
		Vector3 l_vBeforeScale = transform.localScale;
		Vector3 l_vBeforePosition = transform.position;
		
		Vector3 l_vAfterScale = new Vector3(Frequency, Amplitude, 1f);
		// Target x is absolute from the base, so repeated changes do not accumulate drift.
		Vector3 l_vAfterPosition = new Vector3(m_fStartPhase + Phase, transform.position.y, transform.position.z);
		
		for (float l_fTime = 0f; l_fTime < TransitionTime; l_fTime += Time.deltaTime)
		{
			transform.localScale = Vector3.Lerp(l_vBeforeScale, l_vAfterScale, l_fTime / TransitionTime);
			transform.position = Vector3.Lerp(l_vBeforePosition, l_vAfterPosition, l_fTime / TransitionTime);
			yield return 0;
		}
		// The loop ends before the fraction reaches 1, so the final values are set here.
		transform.localScale = l_vAfterScale;
		transform.position = l_vAfterPosition;
	}
}
