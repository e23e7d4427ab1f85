using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Linear Combo Lock/Display Strip")]
[RequireComponent(typeof(UVScroller))]
public class LinearComboDial : MonoBehaviour {
	public int m_symbolCount;				// The total number of Symbols on the display strip

	public int m_symbol;					// The current display symbol (for use in state saving)
	public int m_goalSymbol;				// The goal symbol for this dial in a solved state

	public bool m_horizontalStrip = false;	// For when we want to turn on a dial like those old advertising strips

	protected UVScroller m_scroller;		// The UVScroller on the same game object
	protected float m_symbolDistance;		// This is the amount of UV space on the display strip that one symbol occupies
	public float m_randomizeTime = 1.6f;	// The time it takes to randomize to a new symbol
	public float m_incrementTime = 0.2f;	// The time it takes to increment to a new symbol

	// Public function for moving by a set number of symbols
	public void Move(int amount) {
		StartCoroutine(Animate(amount * m_symbolDistance, m_incrementTime));
	}

	// Function for randomization
	public void Randomize() {
		StartCoroutine(Animate(Random.Range(m_symbolCount * 2, m_symbolCount * 3) * m_symbolDistance, m_randomizeTime));
	}

	// Standard MonoBehaviour initializer
	protected void Start() {
		m_scroller = GetComponent<UVScroller>();			// Get the UVScroller on the game object
		m_symbolDistance = 1f / (float)m_symbolCount;		// Calculate the UV distance of one symbol

		// Set the scroll on the starting symbol
		if (m_horizontalStrip) {
			m_scroller.BgOffset = new Vector2(m_symbol * m_symbolDistance, 0);
		}
		else {
			m_scroller.BgOffset = new Vector2(0, m_symbol * m_symbolDistance);
		}
	}

	// This is called when the scrolling has come to a stop
	protected void SnapToNearestSymbol() {
		// Determine the new symbol we're on
		int newSymbol = Mathf.RoundToInt((m_horizontalStrip ? m_scroller.BgOffset.x : m_scroller.BgOffset.y) * m_symbolCount) % m_symbolCount;

		// Adjust negative values, move to the positive side of the strip
		if (newSymbol < 0) {
			newSymbol += m_symbolCount;
		}
		m_symbol = newSymbol;

		// Set the scroll position to the exact UV value of the new symbol
		if (m_horizontalStrip) {
			m_scroller.BgOffset = new Vector2(m_symbol * m_symbolDistance, 0);
		}
		else {
			m_scroller.BgOffset = new Vector2(0, m_symbol * m_symbolDistance);
		}
	}

	// Triangle wave function for calculating out the Lerp speed at a specified time (for even acceleration/deceleration)
	protected float VLerp(float distance, float totalTime, float currentTime) {
		float tWave = 2f * distance / totalTime;

		if (currentTime < totalTime * 0.5f) {
			return tWave * Mathf.InverseLerp(0f, totalTime * 0.5f, currentTime);
		}
		else {
			return tWave * (1 - Mathf.InverseLerp(totalTime * 0.5f, totalTime, currentTime));
		}
	}

	// The main animation coroutine, used for both randomization and incrementation
	protected IEnumerator Animate(float distance, float time) {
		// Add a skiplockout to avoid conflicts with someone hitting a skip button at the wrong time
		SkippableLockout.Add();

		float startTime = Time.time;			// Mark down the animation start time
		float endTime = startTime + time;		// Calculate the end time of the animation
		float bgStart;							// The starting value of the BG Offset (the symbol we start at)

		// Get the starting symbol
		if (m_horizontalStrip) {
			bgStart = m_scroller.BgOffset.x;
		}
		else {
			bgStart = m_scroller.BgOffset.y;
		}

		// Animate the strip
		do {
			yield return 1;
			if (m_horizontalStrip) {
				m_scroller.m_bgScrollRate.x = VLerp(distance, time, Time.time - startTime);
			}
			else {
				m_scroller.m_bgScrollRate.y = VLerp(distance, time, Time.time - startTime);
			}
		} while (Time.time < endTime);

		// Set the scroll rate to zero
		m_scroller.m_bgScrollRate = new Vector2(0, 0);

		// Set the symbol to the ending symbol (in case anything happened during the animation)
		if (m_horizontalStrip) {
			m_scroller.BgOffset = new Vector2(bgStart + distance, 0);
		}
		else {
			m_scroller.BgOffset = new Vector2(0, bgStart + distance);
		}

		// Clean up by snapping to the nearest symbol and removing the skip lockout
		SnapToNearestSymbol();
		SkippableLockout.Subtract();
	}
}
