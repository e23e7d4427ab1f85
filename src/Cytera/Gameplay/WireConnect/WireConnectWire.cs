/*
 * Draws a tinted wire that stretches each frame from its own position to a target in the x/y
 * plane, and turns the target to match.
 */
using UnityEngine;

[AddComponentMenu("Activity/Wire Connect/Wire")]
public class WireConnectWire : MonoBehaviour
{
    public Color m_color;
    public Transform m_target;
    public MeshFilter m_cap;
    private float m_jackLength = 50;

    protected void Awake()
    {
        ColorMesh(this.GetComponent<MeshFilter>().mesh);
        ColorMesh(m_cap.mesh);
    }

    protected void LateUpdate()
    {
        Vector3 dir = m_target.position - transform.position;
        dir.z = 0;
        // Atan2(x, y) measures from +y, so a target straight to the right gives 90° and a z angle
        // of -90, pointing local +y at it.
        transform.localEulerAngles = new Vector3(0, 0, -Mathf.Rad2Deg * Mathf.Atan2(dir.x, dir.y));
        Vector3 scale = transform.localScale;
        // An unplugged target shortens the wire by the jack length, e.g. 200 apart gives scale
        // 150.
        if (m_target && m_target.GetComponent<WireConnectPlug>() && m_target.GetComponent<WireConnectPlug>().m_currentSocket == null)
        {
            scale.y = dir.magnitude - m_jackLength;
        }
        else
        {
            scale.y = dir.magnitude;
        }
        transform.localScale = scale;
        m_target.rotation = transform.rotation;
    }

    protected void ColorMesh(Mesh mesh)
    {
        Color[] colors = new Color[mesh.vertexCount];
        for (int i = 0; i < colors.Length; i++)
            colors[i] = m_color;
        mesh.colors = colors;
    }
}
