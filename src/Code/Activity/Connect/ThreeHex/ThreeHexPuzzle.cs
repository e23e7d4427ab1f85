/*
 * Holds nine shards in three groups: slots 0-2, 3-5 and 6-8. Rotate cycles a chosen set of slots
 * so that each shard moves to the next listed slot. The move is animated around the slots' centre
 * while SkippableLockout is held. When the animation ends, the new order is stored and
 * CheckComplete starts OnCompleted if every group shares one ShardType. Update sets Active from
 * CanBeActive before running the base update.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Activity/Three Hexes/Puzzle")]
public class ThreeHexPuzzle : Puzzle
{
    [SerializeField]
    protected ThreeHexShard[] m_shards;
    [SerializeField]
    protected float m_rotateTime;
    [SerializeField]
    protected float m_rotatingPieceZOffset = -10f;

    public void Rotate(int[] indices)
    {
        StartCoroutine(RotateCoroutine(indices));
    }

    public override bool CanBeActive
    {
        get
        {
            return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
        }
    }

    protected void CheckComplete()
    {
        // Indexes up to 8, so at least nine shards are required.
        if (m_shards[0].ShardType == m_shards[1].ShardType &&
            m_shards[0].ShardType == m_shards[2].ShardType &&
            m_shards[3].ShardType == m_shards[4].ShardType &&
            m_shards[3].ShardType == m_shards[5].ShardType &&
            m_shards[6].ShardType == m_shards[7].ShardType &&
            m_shards[6].ShardType == m_shards[8].ShardType)
        {
            StartCoroutine(OnCompleted());
        }
    }

    protected IEnumerator RotateCoroutine(int[] indices)
    {
        // Held for the whole animation and released just before the completion check.
        SkippableLockout.Add();

        ThreeHexShard[] newShards = new ThreeHexShard[m_shards.Length];
        Vector3[] newPositions = new Vector3[indices.Length];
        Quaternion[] newRotations = new Quaternion[indices.Length];
        Vector3 pivot = Vector3.zero;
        for (int i = 0; i < indices.Length; i++)
        {
            // Records each chosen slot's lifted position and its rotation as the destination for
            // whichever shard arrives there, then lifts the shard currently in that slot to the
            // same z.
            newPositions[i] = m_shards[indices[i]].transform.position + new Vector3(0f, 0f, m_rotatingPieceZOffset);
            m_shards[indices[i]].transform.Translate(new Vector3(0f, 0f, m_rotatingPieceZOffset));
            newRotations[i] = m_shards[indices[i]].transform.rotation;
            pivot += newPositions[i];
        }
        // The pivot is the centroid of the lifted slot positions, so indices must not be empty.
        pivot /= indices.Length;

        for (int i = 0; i < newShards.Length; i++)
        {
            newShards[i] = m_shards[i];
        }

        for (int i = 0; i < indices.Length; i++)
        {
            // Cycles the shards forward. With indices {0,3,6}, the shard in slot 0 goes to slot 3,
            // the one in 3 goes to 6, and the one in 6 goes back to 0.
            newShards[indices[(i + 1) % indices.Length]] = m_shards[indices[i]];
        }

        // Each frame turns every moving shard about the pivot and about its own axis at
        // 120/m_rotateTime degrees per second toward its new slot's pose.
        for (float i = 0f; i < m_rotateTime; i += Time.deltaTime)
        {
            for (int j = 0; j < indices.Length; j++)
            {
                //using 120 instead of 90 to rotate the points around the pivot
                newShards[indices[j]].transform.position = pivot + 
                    Vector3.RotateTowards(newShards[indices[j]].transform.position - pivot, newPositions[j] - pivot, 120f / m_rotateTime * Mathf.Deg2Rad * Time.deltaTime, 1f);
                newShards[indices[j]].transform.rotation = Quaternion.RotateTowards(newShards[indices[j]].transform.rotation, newRotations[j], 120f / m_rotateTime * Time.deltaTime);
            }
            yield return 0;
        }
        for (int j = 0; j < indices.Length; j++)
        {
            // Snaps to the exact slot pose and removes the z lift, so rounding from frame-sized
            // steps leaves no error.
            newShards[indices[j]].transform.position = newPositions[j] - new Vector3(0f, 0f, m_rotatingPieceZOffset);
            newShards[indices[j]].transform.rotation = newRotations[j];
        }
        // The array is replaced only after the animation, so CheckComplete sees the new order.
        m_shards = newShards;
        SkippableLockout.Subtract();
        CheckComplete();
    }

    protected override void Update()
    {
        if (CanBeActive)
        {
            Active = true;
        }
        else
        {
            Active = false;
        }
        base.Update();
    }
}
