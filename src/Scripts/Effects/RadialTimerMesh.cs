using UnityEngine;

/// <summary>
/// Handles color changing meshes to make radial timers, used in the forest
/// minigames. It assumes that the object has its Transform coordinate at the
/// center of the square. Use it to change the progress of the timer. Also, you
/// need the MeshRenderer, which is present in sprite renderers, but you might
/// have to rebuild the mesh if a sprite renderer is not used.
/// </summary>
[AddComponentMenu("Effects/Radial Timer Color")]
public class RadialTimerMesh : MonoBehaviour
{
	public Vector2 m_size;
	public Color m_progressColor;
	public Color m_waitColor;
	
	protected float m_progress;
	
	public float Progress
	{
		get
		{
			return m_progress;
		}
		set
		{
			value = Mathf.Clamp01(value);
			if (m_progress != value)
			{
				m_progress = value;   
			}
		}
	}
	
	// Call this every time the color is changed
	public void RebuildMesh()
	{
		Mesh mesh = new Mesh();
		mesh.name = "Radial Timer";
		
		Vector3[] vertices = new Vector3[10];
		Color[] vertexColors = new Color[10];
		Vector2 halfSize = m_size / 2;
		
		// colors are split 50-50 in the middle
		// mathematics were used to calculate vertex positions
		int colorLocation; // by the colorLocation the color half meets the wait half
		float x;
		float y;
		int[] triangles;
		float angle = m_progress * Mathf.PI * 2;
		 
		if (m_progress < 1.0f / 8)
		{
			x = Mathf.Tan(angle);
			y = 1;
			colorLocation = 0;
			triangles = new int[] { 0, 2, 4,
			 						1, 5, 6,
			 						1, 6, 7,
			 						1, 7, 8,
			 						1, 8, 9,
			                     	1, 9, 3 };
		}
		else if (m_progress < 3 * 1.0f / 8)
		{
			x = 1;
			y = Mathf.Tan(Mathf.PI / 2 - angle);
			colorLocation = 1;
			triangles = new int[] { 0, 2, 6,
			 						0, 6, 4,
			 						1, 5, 7,
			 						1, 7, 8,
			 						1, 8, 9,
			                     	1, 9, 3 };
		}
		else if (m_progress < 5 * 1.0f / 8)
		{
			x = Mathf.Tan(Mathf.PI - angle);
			y = -1;
			colorLocation = 2;
			triangles = new int[] { 0, 2, 6,
			 						0, 6, 7,
			 						0, 7, 4,
			 						1, 5, 8,
			 						1, 8, 9,
			                     	1, 9, 3 };
		}
		else if (m_progress < 7 * 1.0f / 8)
		{
			x = -1;
			y = Mathf.Tan(angle - 3 * Mathf.PI / 2);
			colorLocation = 3;
			triangles = new int[] { 0, 2, 6,
			 						0, 6, 7,
			 						0, 7, 8,
			 						0, 8, 4,
			 						1, 5, 9,			 						
			                     	1, 9, 3 };
		}
		else
		{
			x = Mathf.Tan(angle);
			y = 1;
			colorLocation = 4;
			triangles = new int[] { 0, 2, 6,
			 						0, 6, 7,
			 						0, 7, 8,
			 						0, 8, 9,
			 						0, 9, 4,
			 						1, 5, 3 };
		}
		
		vertices[2] = new Vector3(0, halfSize.y); // top center
		vertices[3] = new Vector3(0, halfSize.y); // top center
		
		vertices[4] = vertices[5] = new Vector3(x * halfSize.x, y * halfSize.y, 0); // top mid
		vertices[6] = new Vector3(halfSize.x, halfSize.y, 0); // top right
		vertices[7] = new Vector3(halfSize.x, -halfSize.y, 0); // bottom right
		vertices[8] = new Vector3(-halfSize.x, -halfSize.y, 0); // bottom left
		vertices[9] = new Vector3(-halfSize.x, halfSize.y, 0); // top left
		
		vertexColors[0] = m_progressColor;
		vertexColors[1] = m_waitColor;
		vertexColors[2] = m_progressColor;
		vertexColors[3] = m_waitColor;
		vertexColors[4] = m_progressColor;
		vertexColors[5] = m_waitColor;
		for (int i = 1; i <= 4; i++)
		{
			if (colorLocation < i)
			{
				vertexColors[5+i] = m_waitColor;
			}
			else
			{
				vertexColors[5+i] = m_progressColor;
			}
		}
		
		Vector2[] uvs = new Vector2[10]; // doesn't matter - use a dummy texture
		uvs[0] = uvs[1] = new Vector2(0.5f, 0.5f);
		uvs[2] = uvs[3] = new Vector2(0.5f, 1);
		uvs[4] = uvs[5] = new Vector2((x+1)*0.5f, (y+1)*0.5f);
		uvs[6] = new Vector2(1, 1);
		uvs[7] = new Vector2(1, 0);
		uvs[8] = new Vector2(0, 0);
		uvs[9] = new Vector2(0, 1);
		
		mesh.vertices = vertices;
		mesh.colors = vertexColors;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null) {
			Destroy(filter.sharedMesh);
		}
		filter.sharedMesh = mesh;
	}
}
