/*
 * Marks a socket and holds the plug in it, which is not serialized.
 */
using UnityEngine;

[AddComponentMenu("Activity/Wire Connect/Socket")]
public class WireConnectSocket : MonoBehaviour
{
    [System.NonSerialized]
    public WireConnectPlug m_currentPlug;
}
