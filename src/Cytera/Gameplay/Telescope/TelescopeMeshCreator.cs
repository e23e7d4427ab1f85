/*
 * Builds, from the context menu, a flat mesh: a rectangle lying left of x=0 whose right edge has a
 * half-circle notch of m_holeRadius cut leftward into it. Vertices 0–3 are the backing corners,
 * and vertices 4 onward run down the arc from (0, r) to (0, -r). The arc segments fan to the
 * top-left or bottom-left corner. Each call makes a new Mesh and puts it in the MeshFilter's
 * shared mesh.
 */
using UnityEngine;

public class TelescopeMeshCreator : MonoBehaviour {
	
	public int m_numPoints;
	
	public float m_holeRadius;
	
	public float m_backingWidth;
	public float m_backingHeight;


	[ContextMenu("Create Telescope Mesh")]
	public void CreateMesh(){
		MeshFilter mf = GetComponent<MeshFilter>();
		
		if(!mf)
		{
			Debug.LogError("no mesh filter to hold mesh");
			return;
		}
		
		// The radius must stay under half of both the height and the width, or nothing is built.
		if(m_holeRadius >= m_backingHeight/2 || m_holeRadius >= m_backingWidth/2)
		{
			Debug.LogError("hole larger than backing");
			return;
		}
		
		//4 points for backing
		//# points for hole
		Vector3[] verts = new Vector3[m_numPoints + 5];
		
		verts[0] = new Vector3(0, m_backingHeight/2, 0);
		verts[1] = new Vector3(0, -m_backingHeight/2, 0);
		verts[2] = new Vector3(-m_backingWidth, -m_backingHeight/2, 0);
		verts[3] = new Vector3(-m_backingWidth, m_backingHeight/2, 0);
		
		
		// The inclusive loop makes m_numPoints+1 arc points. With 4 points the angles are 0°, 45°,
		// 90°, 135° and 180°, so index 6 lands at (-r, 0).
		for(int i=0;i<=m_numPoints;i++)
		{
			if(i == 0)
			{
				verts[i+4] = new Vector3(0, m_holeRadius, 0);
			}
			else if(i == m_numPoints)
			{
				verts[i+4] = new Vector3(0, -m_holeRadius, 0);
			}
			else
			{
				float myAngle = ((float)i / ((float)m_numPoints)) * Mathf.PI;
				
				float y = Mathf.Cos(myAngle) * m_holeRadius;
				float x = -Mathf.Sin(myAngle) * m_holeRadius;
				verts[i+4] = new Vector3(x, y, 0);
			}
		}
		
		
		
		// There are three fixed triangles plus one per arc segment, so 4 points give 7 triangles
		// and 21 indices.
		int[] tris = new int[(m_numPoints + 3)*3];
		
		int halfPoints = m_numPoints/2;
		
		//do the two polys not part of the loop
		tris[0] = 0;
		tris[1] = 4;
		tris[2] = 3;
		
		tris[3] = 3;
		// Joins both left corners to the arc's middle vertex, where the fan switches from corner 3
		// to corner 2.
		tris[4] = (halfPoints+4);
		tris[5] = 2;
		
		tris[6] = 1;
		tris[7] = 2;
		tris[8] = verts.Length-1;
		
		//now do the loop
		for(int i=0;i<m_numPoints;i++)
		{
			tris[(i*3) + 9] = i+4;
			tris[(i*3) + 10] = i+5;
			
			if(i < halfPoints)
			{
				tris[(i*3) + 11] = 3;
			}
			else
			{
				tris[(i*3) + 11] = 2;
			}
		}
		
		Vector2[] uv = new Vector2[verts.Length];
		
		Vector3[] normals = new Vector3[verts.Length];
		
		for(int i = 0;i<normals.Length;i++)
		{
			// All normals face -z, and the UVs are left at zero.
			normals[i] = -Vector3.forward;
		}
		
		Mesh mesh = new Mesh();
		mesh.name = "Auto-generated mesh";
		
		mesh.vertices = verts;
		mesh.triangles = tris;
		mesh.uv = uv;
		mesh.normals = normals;
		mf.sharedMesh = mesh;
		
	}
}
