/*
 * Keeps the first instance as a static singleton whose OnPlay action queue is started by Play;
 * later instances are ignored with a warning.
 */
using UnityEngine;

public class CustomPlayHandler : MonoBehaviour
{
    public ActionQueue OnPlay;

    protected static CustomPlayHandler s_CInstance;

    private void Awake()
    {
        if (s_CInstance != null)
        {
            Debug.LogWarning("An instance of CustomPlayHandler already exists");
            return;
        }

        s_CInstance = this;
    }

    public static void Play()
    {
        // Play logs an error instead of throwing when no handler has woken yet.
        if (s_CInstance == null)
        {
            Debug.LogError("No instance of CustomPlayHandler exists");
            return;
        }

        if (s_CInstance.OnPlay != null)
        {
            s_CInstance.OnPlay.StartActionQueue();
        }
    }
}
