using System.Collections;
using UnityEngine;

/// <summary>
/// This class controls distorting an existing mesh via sine noise. It will
/// distort the mesh from its original vertex locations.
/// </summary>
[AddComponentMenu("Effects/Mesh Distorter")]
public class MeshDistortor : MonoBehaviour
{   
    // Maximum distance

    [SerializeField] private float m_distance = 10.0f; 
    
    // Speed of undulation
    [SerializeField] private float m_speed = 0.2f;
    
    private IEnumerator Start()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;
        Vector3[] originalVertices = mesh.vertices;
        
        while(true)
        {
            if (renderer.enabled)
            {
                for (int   i = 0; i < mesh.vertices.Length; i++)
                {
                    Vector3 original = originalVertices[i];
                    Vector3 offset = new Vector3(Mathf.Cos((Time.time - original.x) * m_speed),
                                                        Mathf.Sin((Time.time + original.y) * m_speed),
                                                        Mathf.Sin((Time.time + original.z) * m_speed));
                    vertices[i] = original + offset * m_distance;
                }
                
                mesh.vertices = vertices;
            }
            
            yield return 1;
        }
    }
}
