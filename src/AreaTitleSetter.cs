/*
 * Pushes this scene's title key into the shared area title on Start.
 */
using UnityEngine;

public class AreaTitleSetter : MonoBehaviour
{
    [SerializeField]
    protected TaggedText m_areaTitle;

    protected void Start()
    {
        AreaTitle.TextKey = m_areaTitle;
    }
}
