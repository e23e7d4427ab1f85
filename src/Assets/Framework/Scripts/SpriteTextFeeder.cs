using UnityEngine;

/// <summary>
/// Feeds a sprite text's data from a tagged text
/// </summary>
[AddComponentMenu("Text/SpriteText Feeder")]
public class SpriteTextFeeder : MonoBehaviour
{
    [SerializeField]
    protected TaggedText m_text = null;

    protected void Awake()
    {
        var text = GetComponent<SpriteText>();

        if (text && m_text)
        {
            // Apply any local text or other tagging operations to the text
            text.Text = LocalText.Get(Stringx.InterpretEscapeStrings(m_text.text));
        }
        else
        {
            Debug.LogWarning("Can't set text, missing SpriteText component or text object", gameObject);
        }
    }
}
