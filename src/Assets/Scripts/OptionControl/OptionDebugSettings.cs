/*
 * Build settings asset holding a flag for using debug option settings and a list of active option
 * sets.
 */
using UnityEngine;

public class OptionDebugSettings : BuildSettings<OptionDebugSettings>
{
    [SerializeField]
    protected bool m_useDebug;
    [SerializeField]
    protected ActiveOptionSet[] m_activeSets = new ActiveOptionSet[0];

    public static bool UseDebugSettings
    {
        get
        {
            return Instance.m_useDebug;
        }
    }

    public static ActiveOptionSet[] ActiveSets
    {
        get
        {
            return Instance.m_activeSets;
        }
    }
}
