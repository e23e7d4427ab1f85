using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// The Display that appears when player presses the 'Task' Button.
/// </summary>
[AddComponentMenu("GUI/Task Display")]
public class TaskDisplay : MenuElement
{
    [SerializeField] protected AnimationClip m_openAnimation;          // Animation that it plays completely without text
    [SerializeField] protected AnimationClip m_openWithTextAnimation;  // Animation that it plays when text is available
    [SerializeField] protected AnimationClip m_closeAnimation;         // Animation that it plays completely without text
    [SerializeField] protected AnimationClip m_closeWithTextAnimation; // Animation that it plays when text is available
    [SerializeField] protected SpriteText TaskText;

    // What to do when opening
    protected override System.Collections.IEnumerator PlayOpen()
    {
        InventoryTab.ForceHide = true;
        TaggedText tt = QuestBar.CurrentText;
        if (tt != null)
        {
            TaskText.Text = LocalText.Get(tt.text);
            animation.clip = m_openWithTextAnimation;
        }
        else
        {
            TaskText.Text = string.Empty;
            animation.clip = m_openAnimation;
        }

        animation.Play();
        yield return new WaitForSeconds(animation.clip.length);
    }

    // What to do when closing
    protected override System.Collections.IEnumerator PlayClose()
    {
        InventoryTab.ForceHide = false;
        if (TaskText.Text == string.Empty)
        {
            animation.clip = m_closeAnimation;
        }
        else { animation.clip = m_closeWithTextAnimation; }
        animation.Play();
        yield return new WaitForSeconds(animation.clip.length);
    }
}
