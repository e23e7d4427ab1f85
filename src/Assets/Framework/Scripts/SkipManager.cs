using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A simple class for global management of objects that can call Skip on user input.
/// 
/// Objects can add / remove Skippable objects to receive skip events when things are happening.
/// One use is screenfader being able to properly skip transitions that should happen immediately.
/// 
/// Another similar one is cutscenes allowing the user to skip them
/// 
/// For user interface you can add a SkipButton or call <see cref="TriggerSkip"/> manually to 
/// invoke skip events on all registered skippable things.
/// </summary>
public static class SkipManager
{
    /// <summary>
    /// Being a set, an object is registered at most once.
    /// </summary>
    static HashSet<ISkippable> m_skippable = new HashSet<ISkippable>();

    public static int SkippableCount
    {
        get
        {
            return m_skippable.Count;
        }
    }

    public static void AddSkippable(ISkippable obj)
    {
        m_skippable.Add(obj);

        // This runs whenever the count is 1 after adding, so re-adding the only entry calls Show
        // again.
        if (m_skippable.Count == 1)
        {
            SkipButton.Show();
        }
    }

    public static void RemoveSkippable(ISkippable obj)
    {
        m_skippable.Remove(obj);

        // This also hides when removing an object that was never added while the set is empty.
        if (m_skippable.Count == 0)
        {
            SkipButton.Hide();
        }
    }

    /// <summary>
    /// Call this to trigger a skip event on all stored objects
    /// </summary>
    public static void TriggerSkip()
    {
        // Iterate over a copy, because Skip() or RemoveSkippable can change m_skippable mid-loop,
        // and changing a HashSet while enumerating it throws.
        var skippables = new HashSet<ISkippable>(m_skippable);

        foreach (var skippable in skippables)
        {
            // Check skippable is still a valid reference
            // e.g. some of these were probably destroyed without removing the objects
            if ((MonoBehaviour)skippable)
            {
                skippable.Skip();
            }
            else
            {
                // This is a bit dirty. Write to console for debug purposes.
                Debug.LogWarning(skippable + " was destroyed without removing itself from SkipManager");
                RemoveSkippable(skippable);
            }
        }
    }
}
