/*
 * Runs a puzzle where buttons swap neighbouring symbols around a ring until each symbol sits in
 * the slot matching its m_index. Start records the initial positions as slots and scrambles them;
 * every swap retargets the symbols, sets glows and lights, and checks completion while active.
 * Update keeps Active in step with the zoomed-in metastate.
 */
using UnityEngine;

[AddComponentMenu("Activity/Zodiac Puzzle")]
public class ZodiacPuzzle : Puzzle
{
    public ZodiacSymbol[] m_symbols;
    public ZodiacButton[] m_buttons;
    public Sprite[] m_lights;
    public AudioClip m_clickSFX;

    protected Vector3[] m_locations;
    protected bool m_completing;

    public override bool CanBeActive
    {
        get
        {
            return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
        }
    }

	protected override void Start()
    {
        base.Start();
        m_locations = new Vector3[m_symbols.Length];

        for (int i = 0; i < m_symbols.Length; i++)
            m_locations[i] = m_symbols[i].transform.position;
        for (int i = 0; i < m_buttons.Length; i++)
            m_buttons[i].Owner = this;

        int startSwaps = 0;
        // Fifty swaps stepping by 1 or 2 (Range's upper bound is exclusive) mod the count; the
        // puzzle is inactive then, so no glow or completion check happens.
        for (int i = 0; i < 50; i++)
        {
            startSwaps = (startSwaps + Random.Range(1, 3)) % m_symbols.Length;
            Swap(startSwaps);
        }
    }

    public void PushButton(int index)
    {
        // The click plays even when inactive.
        AudioManager.PlaySFX(m_clickSFX, true);
        if (!Active)
            return;
        Swap(index);
    }

    public void Swap(int index)
    {
        // Swaps with the next slot, wrapping: with 5 symbols, index 4 swaps with 0.
        int prev = (index + 1) % m_symbols.Length;

        // Switch indeces in local table!
        ZodiacSymbol tmp = m_symbols[index];
        m_symbols[index] = m_symbols[prev];
        m_symbols[prev] = tmp;

        // Update symbols to point towards their new target locations
        int numCorrect = 0;
        for (int i = 0; i < m_symbols.Length; i++)
        {
            m_symbols[i].Target = m_locations[i];
            if (m_symbols[i].m_index == i && Active)
            {
                m_buttons[i].m_glowSprite.renderer.enabled = true;
                numCorrect++;
            }
            else
            {
                m_buttons[i].m_glowSprite.renderer.enabled = false;
            }
        }

        // Update lights to show status
        for (int i = 0; i < m_lights.Length; i++)
            m_lights[i].renderer.enabled = (i < numCorrect);

        if (Active)
            CheckComplete();
    }

    public void CheckComplete()
    {
        for (int i = 0; i < m_symbols.Length; i++)
            if (m_symbols[i].m_index != i)
                return;
        // m_completing makes OnCompleted start at most once.
        if (!m_completing)
        {
            m_completing = true;
            StartCoroutine(OnCompleted());
        }
    }

    protected override void Update()
    {
        if (CanBeActive)
        {
            if (!Active)
            {
                Active = true;
                // Checks on activation, since the scramble can leave every symbol in place.
                CheckComplete();
            }
        }
        else
        {
            Active = false;
        }

        base.Update();
    }
}
