using UnityEngine;

// Keeps this object's AudioSource at the game's SFX volume times m_volumeMultiplier.
[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Audio/Respect Game SFX Volume")]
public class RespectGameSFXVolume : MonoBehaviour
{
	public float m_volumeMultiplier = 1f;

	protected AudioSource m_source;

	protected void Awake()
	{
		m_source = GetComponent<AudioSource>();
	}

	protected void Update()
	{
		m_source.volume = AudioManager.SFXVolume * m_volumeMultiplier;
	}
}
