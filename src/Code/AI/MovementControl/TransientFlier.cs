/*
 * Flier that follows a one-way list of hover points and destroys its own object once it asks for a
 * point past the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransientFlier : Flier
{
    private List<Vector3> m_CHoverPoints;
    private int m_nCurrentHoverPoint;
    private bool m_bDestroy;

    #region MonoBehaviour Overrides

    protected override void Awake()
    {
        base.Awake();
        m_CHoverPoints = new List<Vector3>();
        m_nCurrentHoverPoint = 0;
        m_bDestroy = false;
    }

    #endregion

    public bool AddHoverPoint(Vector3 a_vHoverPoint)
    {
        // Rejects a point equal to the last one added and returns false.
        if (m_CHoverPoints.Count == 0 ||
            a_vHoverPoint != m_CHoverPoints[m_CHoverPoints.Count - 1])
        {
            m_CHoverPoints.Add(a_vHoverPoint);
            return true;
        }
        return false;
    }

    #region AbstractFlier Overrides

    protected override void Update()
    {
        if (m_bDestroy)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            base.Update();
        }
    }

    protected override Vector3 GetNextHoverPoint()
    {
        // The index is advanced before reading, so this method never returns index 0. Past the
        // last point it returns Vector3.zero and flags the object for destruction on the next
        // Update.
        m_nCurrentHoverPoint++;
        if (m_nCurrentHoverPoint >= m_CHoverPoints.Count)
        {
            m_bDestroy = true;
            return Vector3.zero;
        }
        return m_CHoverPoints[m_nCurrentHoverPoint];
    }

    #endregion
}
