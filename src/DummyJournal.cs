/*
 * At Start, numbers its journal sections from zero in array order and draws each.
 */
using UnityEngine;

public class DummyJournal : MonoBehaviour
{
    [SerializeField]
    private JournalSection[] m_sections;

    private void Start()
    {
        int i = 0;
        foreach (JournalSection js in m_sections)
        {
            js.Page = i++;
            js.Draw(0, 1);
        }
    }
}
