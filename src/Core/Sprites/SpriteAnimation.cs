using UnityEngine;
using System.Collections;

// Flip-book player: shows the frames of m_sequence on the Sprite of this object, m_secondsPerFrame each. After the
// first frame each change cross-fades over m_fadingFactor of a frame's time. The Coroutine returned by Play and
// PlayBackwards ends when the last frame's time is up (never while m_loop), or when Stop or a new Play takes over;
// Stop leaves the current frame showing.
[RequireComponent(typeof(Sprite))]
[AddComponentMenu("Sprite/Sprite Animation")]
public class SpriteAnimation : MonoBehaviour
{
	public SpriteSequence m_sequence;
	public float m_secondsPerFrame = 0.1f;
	public float m_fadingFactor;
	public bool m_loop;

	protected int m_playId;

	public float Duration
	{
		get { return m_sequence != null ? m_sequence.sprites.Length * m_secondsPerFrame : 0f; }
	}

	public Coroutine Play()
	{
		return StartCoroutine(Animate(false, ++m_playId));
	}

	public Coroutine PlayBackwards()
	{
		return StartCoroutine(Animate(true, ++m_playId));
	}

	public void Stop()
	{
		++m_playId;
	}

	protected IEnumerator Animate(bool backwards, int id)
	{
		if (m_sequence == null || m_sequence.sprites.Length == 0)
		{
			yield break;
		}
		Sprite sprite = GetComponent<Sprite>();
		int count = m_sequence.sprites.Length;
		int shown = -1;
		float t = 0f;
		while (id == m_playId)
		{
			int step = Mathf.FloorToInt(t / Mathf.Max(m_secondsPerFrame, 0.0001f));
			if (step >= count)
			{
				if (!m_loop)
				{
					yield break;
				}
				step %= count;
			}
			int frame = backwards ? count - 1 - step : step;
			if (frame != shown)
			{
				ShowFrame(sprite, frame, shown >= 0);
				shown = frame;
			}
			yield return 0;
			t += Time.deltaTime;
			if (m_loop && t >= Duration)
			{
				t -= Duration;
			}
		}
	}

	protected void ShowFrame(Sprite sprite, int frame, bool fade)
	{
		if (fade && m_fadingFactor > 0f)
		{
			sprite.FadeToSpriteUV(m_sequence.sprites[frame], m_secondsPerFrame * m_fadingFactor);
		}
		else
		{
			sprite.SetSpriteUV(m_sequence.sprites[frame]);
		}
		if (frame < m_sequence.offsets.Length)
		{
			Vector3 p = m_sequence.offsets[frame];
			p.z = transform.position.z;
			transform.position = p;
		}
	}
}
