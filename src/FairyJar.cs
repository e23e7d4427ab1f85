/*
 * A menu element showing collected fairies. Opening counts the true collection flags, spawns one
 * random fairy prefab per collected fairy under the attachment root, and writes the count over the
 * total. Closing destroys those fairies. A static popup shows the count rising from one less to
 * the current value, and it relies on the instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FairyJar : MenuElement
{
    [SerializeField]
    private StateBool[] m_collectionVars;
    [SerializeField]
    private GameObject[] m_fairyPrefabs;
    [SerializeField]
    private Transform m_fairyAttachmentRoot;
    [SerializeField]
    private TextMesh m_numerator;
    [SerializeField]
    private TextMesh m_denominator;
    [SerializeField]
    private Animation m_popupAnimation;
    [SerializeField]
    private TextMesh m_popupOldNumerator;
    [SerializeField]
    private TextMesh m_popupNewNumerator;
    [SerializeField]
    private TextMesh m_popupDenominator;

    /// <summary>
    /// The wrapper roots created in PlayOpen; PlayClose destroys and clears them.
    /// </summary>
    protected List<GameObject> m_fairyObjects = new List<GameObject>();

    protected static FairyJar s_instance;

    public static void ShowFairyCardPopup()
    {
        s_instance._ShowFairyCardPopup();
    }

    protected override IEnumerator PlayOpen()
    {
        int collectedFairyCount = CollectedFairyCount;
        for (int i = 0; i < collectedFairyCount; i++)
        {
            // The int Random.Range excludes its maximum, so every index is a valid prefab.
            GameObject go = Instantiate(m_fairyPrefabs[Random.Range(0, m_fairyPrefabs.Length)]) as GameObject;
            // A separate root per fairy gets the local position and scale, leaving the prefab's
            // own transform untouched.
            GameObject personalRoot = new GameObject("Fairy Root " + i);
            go.transform.parent = personalRoot.transform;
            personalRoot.transform.parent = m_fairyAttachmentRoot;
            personalRoot.transform.localPosition = Vector3.zero;
            personalRoot.transform.localScale = new Vector3(1f, 1f, 1f);
            AnimationPrestarter ap = go.GetComponent<AnimationPrestarter>();
            Animation a = go.GetComponent<Animation>();
            // Both components are needed; a random start time and a speed between 0.5 and 1.5 keep
            // the fairies out of step.
            if (ap != null && a != null)
            {
                ap.m_startTime = Random.Range(0f, a.clip.length);
                a[a.clip.name].speed = Random.Range(0.5f, 1.5f);
            }
            m_fairyObjects.Add(personalRoot);
        }

        m_numerator.text = "" + collectedFairyCount;
        m_denominator.text = "" + m_collectionVars.Length;

        // The base open animation runs after the fairies and text are set up.
        yield return StartCoroutine(base.PlayOpen());
    }

    protected int CollectedFairyCount
    {
        get
        {
            int v = 0;
            for (int i = 0; i < m_collectionVars.Length; i++)
            {
                if (m_collectionVars[i].Value)
                {
                    v++;
                }
            }
            return v;
        }
    }

    protected override IEnumerator PlayClose()
    {
        for (int i = 0; i < m_fairyObjects.Count; i++)
        {
            Destroy(m_fairyObjects[i]);
        }
        m_fairyObjects.Clear();
        yield return StartCoroutine(base.PlayClose());
    }

    protected void _ShowFairyCardPopup()
    {
        int cfc = CollectedFairyCount;
        m_popupDenominator.text = "" + m_collectionVars.Length;
        m_popupNewNumerator.text = "" + cfc;
        // Treats the latest fairy as just collected: with 3 of 10 collected, the popup shows 2,
        // then 3, over 10.
        m_popupOldNumerator.text = "" + (cfc - 1);
        m_popupAnimation.Play();
    }

    protected override void Awake()
    {
        // The first FairyJar to wake becomes the instance; later ones only log a warning.
        if (!s_instance)
        {
            s_instance = this;
        }
        else
        {
            Debug.LogWarning("Multiple instances of FairyJar");
        }
        base.Awake();
    }
}
