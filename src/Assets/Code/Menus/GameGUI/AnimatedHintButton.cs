/*
 * Hint button that runs the base button update only while the hint meter is full. It shows a
 * masked sprite while the meter fills and scales a fill bar.
 */
using UnityEngine;

public class AnimatedHintButton : AnimatedButton
{
    [SerializeField]
    protected Transform m_fillScaler;

    [SerializeField]
    protected Sprite m_maskedSprite;

    [SerializeField]
    protected AudioClip m_clickFailureSFX;

    protected override void OnInputDown()
    {
        // Base handling runs first, so OnPressed is still called on an unfilled meter unless hover
        // effects are suppressed.
        base.OnInputDown();
        if (HintStatus.Fullness < 1)
        {
            AudioManager.PlaySFX(m_clickFailureSFX);
        }
    }

    protected override void OnPressed()
    {
        HintStatus.PressedHintButton();
    }

    protected override void Update()
    {
        if (GameGUIManager.Visible)
        {
            if (HintStatus.Fullness == 1)
            {
                base.Update();
                m_maskedSprite.renderer.enabled = false;
            }
            else
            {
                m_maskedSprite.renderer.enabled = true;
            }
        }
        else
        {
            m_maskedSprite.renderer.enabled = false;
        }

        // The bar's x scale is the unfilled share: fullness 0.25 gives 0.75, and a full meter
        // gives 0.
        m_fillScaler.localScale = new Vector3(1 - HintStatus.Fullness, 1.0f, 1.0f);
    }
}
