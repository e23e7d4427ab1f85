/*
 * Keeps a sprite highlight hidden at start by saving its UV and clearing it, then Show and Hide
 * fade to that UV or none over 0.3 seconds.
 */
using UnityEngine;

public class WedgeSwapHighlight : MonoBehaviour
{
    protected SpriteUV m_spriteUV;

    void Awake()
    {
        Sprite sprite = GetComponent<Sprite>();
        m_spriteUV = sprite.GetSpriteUV();
        sprite.SetSpriteUV(null);
    }

    public void Show()
    {
        GetComponent<Sprite>().FadeToSpriteUV(m_spriteUV, 0.3f);
    }

    public void Hide()
    {
        GetComponent<Sprite>().FadeToSpriteUV(null, 0.3f);
    }
}
