/*
 * Shows one localized area title through a single registered instance. The title key and hidden
 * flag live in static fields, so they can be set before any instance exists. Setting a new key,
 * Hide and Show repaint the live instance at once; otherwise Awake applies the stored values when
 * the instance appears.
 */
using UnityEngine;

public class AreaTitle : MonoBehaviour
{
    protected static TaggedText m_textKey;
    public static TaggedText TextKey
    {
        get 
        {
            return m_textKey;
        }
        set 
        {
            // Only a changed key with a live instance repaints; an equal key, or a missing
            // instance, just stores the value.
            if (m_textKey != value && m_instance)
            {
                m_textKey = value;
                m_instance.RefreshDisplay();
            }
            else
            {
                m_textKey = value;
            }
        }
    }

    protected static AreaTitle m_instance;
    protected static bool m_hidden;
    public static void Hide()
    {
        m_hidden = true;
        if (m_instance)
        {
            m_instance.RefreshDisplay();
        }
    }
    public static void Show()
    {
        m_hidden = false;
        if (m_instance)
        {
            m_instance.RefreshDisplay();
        }
    }
    [SerializeField]
    protected SpriteText m_textDisplay;

    protected void Awake()
    {
        if (!m_instance)
        {
            m_instance = this;
        }
        else 
        {
            Debug.LogError("There is already an instance of AreaTitle", this);
        }

        RefreshDisplay();
    }

    protected void RefreshDisplay()
    {
        if (m_hidden || !TextKey)
        {
            m_textDisplay.Text = string.Empty;
        }
        else 
        {
            m_textDisplay.Text = LocalText.Get(Stringx.InterpretEscapeStrings(TextKey.text));
        }
    }
}
