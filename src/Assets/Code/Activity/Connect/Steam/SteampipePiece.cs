/*
 * One rotatable pipe tile. m_connectsTo lists which of its four local sides are open, and
 * m_rotation maps them onto board directions: 0 toward larger x, 1 toward y 0, 2 toward x 0 and 3
 * toward the largest y, as LeadsOffBoard reads them. A press rotates the piece a quarter turn,
 * then asks its SteampipeLevel to recheck every pipe.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Activity/Steam Pipes/Puzzle Piece")]
public class SteampipePiece : MonoBehaviour
{
    public int m_rotation;
    public int m_gridX;
    public int m_gridY;
    public SteampipePiece[] m_neighbours;


    [SerializeField]
    protected ParticleEmitter[] m_leakEmitters;
    [SerializeField]
    protected AudioClip[] m_rotationSFX;
    [SerializeField]
    protected StateBool m_fixedVar;
    [SerializeField]
    protected bool[] m_connectsTo = new bool[4];

    [SerializeField]
    protected float m_rotateTime = 0.2f;

    public bool Steaming
    {
        get;
        set;
    }
    public bool Missing
    {
        get
        {
            // Missing only when a fixed flag is assigned and false; with no flag the piece is
            // always present.
            return m_fixedVar != null && m_fixedVar.Value == false;
        }
    }

    public SteampipePiece[] Connections
    {
        get
        {
            SteampipePiece[] connections = new SteampipePiece[m_connectsTo.Length];
            for (int i = 0; i < connections.Length; i++)
            {
                if (ConnectsTo(i))
                {
                    connections[i] = m_neighbours[i];
                }
            }
            return connections;
        }
    }

    public SteampipeLevel Owner
    {
        get;
        set;
    }
    public int Rotation
    {
        get
        {
            return m_rotation;
        }
        set
        {
            m_rotation = value;
            // Each step adds -90 degrees about z, so rotation 2 is a half turn.
            transform.localRotation = Quaternion.Euler(0, 0, m_rotation * -90);
        }
    }

    public void ClearLeaks()
    {
        foreach (ParticleEmitter emitter in m_leakEmitters)
        {
            if (emitter)
            {
                emitter.emit = false;
            }
        }
    }

    public void Leak(int direction)
    {
        m_leakEmitters[Mathfx.Repeat(direction - m_rotation, 4)].emit = true;
    }

    public bool ConnectsTo(int direction)
    {
        // Subtracting the rotation maps a board direction back to a local side: with rotation 1,
        // board direction 1 checks local side 0.
        return m_connectsTo[Mathfx.Repeat(direction - m_rotation, 4)];
    }

    public bool LeadsOffBoard(int direction)
    {
        switch (direction)
        {
            case 0:
                // Grid coordinates are compared with size minus one, so on a 4-wide grid m_gridX 3
                // faces off the board in direction 0.
                return m_gridX >= Owner.GridSize.x - 1f;
            case 1:
                return m_gridY <= 0;
            case 2:
                return m_gridX <= 0;
            case 3:
                return m_gridY >= Owner.GridSize.y - 1f;
        }
        return false;
    }

    protected void OnInputDown()
    {
        if (m_fixedVar == null || m_fixedVar.Value)
        {
            StartCoroutine(Rotate());
        }
    }

    protected IEnumerator Rotate()
    {
        SkippableLockout.Add();

        AudioManager.PlaySFX(m_rotationSFX);
        m_rotation = (m_rotation + 1) % 4;
        Quaternion oldRotation = transform.localRotation;
        Quaternion newRotation = Quaternion.Euler(0, 0, m_rotation * -90);

        for (float i = 0.0f; i < m_rotateTime; i += Time.deltaTime)
        {
            transform.localRotation = Quaternion.Slerp(oldRotation, newRotation, i / m_rotateTime);
            yield return 0;
        }
        transform.localRotation = newRotation;

        // The lockout is released and the pipes rechecked only after the slerp ends, and the final
        // snap covers frames that stop short of m_rotateTime.
        SkippableLockout.Subtract();
        Owner.CheckPipes(true);
    }
}
