/*
 * Builds a flat triangular-lattice grid mesh once on Awake, then each frame displaces its vertices
 * with a sum of sine waves and recomputes their normals. RebuildMesh allocates the vertex, normal,
 * UV and triangle arrays and uploads all of them; ApplyWaves only rewrites positions and normals
 * in those same arrays. Both methods derive each vertex's x and z position with identical
 * formulas, so changing the grid layout in one requires the same change in the other.
 */
using UnityEngine;

/// <summary>
/// Water mesh.
/// </summary>
[AddComponentMenu("Effects/WaterMesh")]
[RequireComponent(typeof(MeshFilter))]
public class WaterMesh : MonoBehaviour
{
    protected Mesh m_mesh;
    protected Vector3[] m_vertices;
    protected Vector3[] m_normals;
    protected Vector2[] m_uvs;
    protected int[] m_triangles;

    /// <summary>
    /// Vertex counts per axis; each must be at least 2 for any quads, and so any triangles, to be
    /// produced.
    /// </summary>
    [SerializeField]
    protected int m_xVertices = 2;

    [SerializeField]
    protected int m_yVertices = 2;

    [SerializeField]
    protected Vector2 m_scale = new Vector2(1f, 1f);
	
	/// <summary>
	/// Each entry is a wave's spatial frequency along x and along z; the heights of all entries are
	/// summed.
	/// </summary>
	[SerializeField]
	protected Vector2[] m_waveScales = new Vector2[]{new Vector2(1f, 1f)};
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
    protected void Awake()
    {
		RebuildMesh();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected void Update()
	{
		ApplyWaves();
	}
	
	/// <summary>
	/// Rebuilds the mesh.
	/// </summary>
    protected void RebuildMesh()
    {
        // The mesh is looked up only once and reused on later rebuilds; a new Mesh is assigned
        // only when the filter has none.
        if (m_mesh == null)
        {
            MeshFilter meshFilter = 
				(MeshFilter)GetComponent(typeof(MeshFilter));
            if (meshFilter != null)
            {
                m_mesh = meshFilter.mesh;
                if (m_mesh == null)
                {
                    meshFilter.mesh = m_mesh = new Mesh();
                }
            }
        }

        m_vertices = new Vector3[m_xVertices * m_yVertices];
        m_normals = new Vector3[m_xVertices * m_yVertices];
        m_uvs = new Vector2[m_xVertices * m_yVertices];
        m_triangles = new int[(m_xVertices - 1) * (m_yVertices - 1) * 6];

        int nXQuads = m_xVertices - 1;
        int nYQuads = m_yVertices - 1;

        // sqrt(0.75) ≈ 0.866 is the height of an equilateral triangle with unit side, so rows
        // spaced this way with alternate rows offset by half a step form equilateral triangles
        // when m_scale.x equals m_scale.y.
        float fHeightRatio = Mathf.Sqrt(.75f);

        for (int nXIter = 0; nXIter < m_xVertices; nXIter++)
        {
            for (int nYIter = 0; nYIter < m_yVertices; nYIter++)
            {
                float x;
                float y = (nYIter - (nYQuads / 2f)) *
                    m_scale.y * fHeightRatio;

                // Odd rows are shifted half a column left. With 3 x-vertices (2 quads), even-row x
                // runs -1, 0, 1 and odd-row x runs -1.5, -0.5, 0.5, times m_scale.x, centring the
                // grid on the origin.
                if (nYIter % 2 == 0)
                {
                    x = (nXIter - (nXQuads / 2f)) * m_scale.x;
                }
                else
                {
                    x = (nXIter - (nXQuads / 2f) - .5f) * m_scale.x;
                }

                // Vertices are stored column by column: index = row + column * m_yVertices, the
                // same layout the triangle indices below assume.
                m_vertices[nYIter + nXIter * m_yVertices] =
                    new Vector3(x, 0, y);
                m_normals[nYIter + nXIter * m_yVertices] =
                    new Vector3(0, 1, 0);
                m_uvs[nYIter + nXIter * m_yVertices] =
                    new Vector2(
                    nXIter / (float)(m_xVertices - 1),
                    nYIter / (float)(m_yVertices - 1));
            }
        }

        for (int nXIter = 0; nXIter < nXQuads; nXIter++)
        {
            for (int nYIter = 0; nYIter < nYQuads; nYIter++)
            {
                // The diagonal that splits each quad alternates with the row parity so that it
                // follows the half-column offset between neighbouring rows.
                if (nYIter % 2 == 0)
                {
                    // Each quad owns six consecutive entries starting at (row + column * nYQuads)
                    // * 6.
                    m_triangles[(nYIter + nXIter * nYQuads) * 6] =
                        nYIter + nXIter * m_yVertices;
                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 1] =
                        (nYIter + 1) + (nXIter + 1) * m_yVertices;
                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 2] =
                        nYIter + (nXIter + 1) * m_yVertices;

                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 3] =
                        nYIter + nXIter * m_yVertices;
                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 4] =
                        (nYIter + 1) + nXIter * m_yVertices;
                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 5] =
                        (nYIter + 1) + (nXIter + 1) * m_yVertices;
                }
                else
                {
                    m_triangles[(nYIter + nXIter * nYQuads) * 6] =
                        nYIter + (nXIter + 1) * m_yVertices;
                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 1] =
                        nYIter + nXIter * m_yVertices;
                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 2] =
                        (nYIter + 1) + nXIter * m_yVertices;

                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 3] =
                        nYIter + (nXIter + 1) * m_yVertices;
                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 4] =
                        (nYIter + 1) + nXIter * m_yVertices;
                    m_triangles[(nYIter + nXIter * nYQuads) * 6 + 5] =
                        (nYIter + 1) + (nXIter + 1) * m_yVertices;
                }
            }
        }

        // Clearing first drops the old triangle list, so arrays of a new size can be assigned
        // without indices that exceed the new vertex count.
        m_mesh.Clear();
        m_mesh.vertices = m_vertices;
        m_mesh.normals = m_normals;
        m_mesh.uv = m_uvs;
        m_mesh.triangles = m_triangles;
    }
	
	/// <summary>
	/// Applies the waves.
	/// </summary>
	protected void ApplyWaves()
	{
		int nXQuads = m_xVertices - 1;
		int nYQuads = m_yVertices - 1;
		
		float fHeightRatio = Mathf.Sqrt(.75f);
		
		// Positions must be recomputed exactly as in RebuildMesh, and the arrays it allocated must
		// still match the current vertex counts.
		for (int nXIter = 0; nXIter < m_xVertices; nXIter++)
		{
			for (int nYIter = 0; nYIter < m_yVertices; nYIter++)
			{
				float x;
				float y = (nYIter - (nYQuads / 2f)) *
                    m_scale.y * fHeightRatio;
				float h = 0;
				float dx = 0;
				float dy = 0;
				
				if (nYIter % 2 == 0)
				{
					x = (nXIter - (nXQuads / 2f)) * m_scale.x;
				}
				else
				{
					x = (nXIter - (nXQuads / 2f) - .5f) * m_scale.x;
				}

				// Height is the sum of sin(kx*x + ky*z + time), so with n waves it stays within
				// -n..n; dx and dy are the partial derivatives of that sum along x and z.
				for (int nWaveIter = 0; nWaveIter < m_waveScales.Length; nWaveIter++)
				{
					h += Mathf.Sin(x * m_waveScales[nWaveIter].x + y * m_waveScales[nWaveIter].y + Time.time);
					dx += m_waveScales[nWaveIter].x * Mathf.Cos(x * m_waveScales[nWaveIter].x + y * m_waveScales[nWaveIter].y + Time.time);
					dy += m_waveScales[nWaveIter].y * Mathf.Cos(x * m_waveScales[nWaveIter].x + y * m_waveScales[nWaveIter].y + Time.time);
				}
				
				m_vertices[nYIter + nXIter * m_yVertices] =
                    new Vector3(x, h, y);
				// The height field's normal is (-dh/dx, 1, -dh/dz). For one wave (1,1) at x = z =
				// 0 and time 0: h = 0, dx = dy = 1, and the normal becomes (-1, 1, -1)/√3.
				m_normals[nYIter + nXIter * m_yVertices] =
                    new Vector3(-dx, 1, -dy);
				
				m_normals[nYIter + nXIter * m_yVertices].Normalize();
			}
		}
		
		// Only positions and normals change per frame; UVs and triangles stay as uploaded by
		// RebuildMesh.
		m_mesh.vertices = m_vertices;
		m_mesh.normals = m_normals;
	}
}
