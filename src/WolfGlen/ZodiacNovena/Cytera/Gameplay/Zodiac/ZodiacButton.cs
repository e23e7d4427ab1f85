/*
 * On press, the button plays its animation and sends its index to Owner, so Owner must be set
 * first.
 */
using UnityEngine;

public class ZodiacButton : MonoBehaviour
{
    public int m_index;
    public Sprite m_glowSprite;
    public SpriteUV m_glowSpriteUV;

    public ZodiacPuzzle Owner { get; set; }

    private void Start()
    {
        m_glowSpriteUV = m_glowSprite.GetSpriteUV();
    }

    private void OnInputDown()
    {
        animation.Play();
        Owner.PushButton(m_index);
    }
}
