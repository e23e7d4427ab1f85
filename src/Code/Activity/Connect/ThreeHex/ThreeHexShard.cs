/*
 * Marks a puzzle piece with a configurable type number, exposed read-only through ShardType.
 */
using UnityEngine;

[AddComponentMenu("Activity/Three Hexes/Puzzle Piece")]
public class ThreeHexShard : MonoBehaviour
{
    [SerializeField]
    protected int m_shardType;

    public int ShardType
    {
        get
        {
            return m_shardType;
        }
    }
}
