using UnityEngine;
using System;

/// <summary>
/// This class spawns wanderers on the surface of its MeshCollider, and
/// controls how often it does so.
/// </summary>
[RequireComponent(typeof(MeshCollider))]
public class MeshWandererSpawner : MonoBehaviour, IWandererWaypointProvider
{   
    public Vector2 Compression; // passed down to wanderers
    
    // delay between spawning
    public float AverageSpawnTime;
    public float SpawnTimeRandomness; // variation, from average
    
    // waypoints to spawn per wanderer
    public int AverageWaypoints;
    public int WaypointRandomness; // variation, from average
    
    // wanderer prefabs
    public Wanderer[] WandererPrefabs;
    
    // number of wanderers to spawn when first lighting things up
    public int AverageWanderersToPrestart;
    // to allow for random variation
    public int WanderersToPrestartRandomness;
    
    #region Private Properties
    private Mesh m_CMesh;
    
    // information for speeding up triangle-by-area-chance retrieval
    private float m_fTotalArea;
    private float[] m_fCumulativeArea; // corresponds to m_CMesh.triangles.Length/3
    
    private float m_fNextSpawnTime;
    #endregion Private Properties
    
    #region Waypoint Provider
    public void GetWaypoints(Wanderer a_CWanderer)
    {
        int wayPoints =
            Mathf.Max(AverageWaypoints + UnityEngine.Random.Range(-WaypointRandomness, WaypointRandomness), 0)
            + 1;
        
        Vector3[] points = new Vector3[wayPoints];
        for (int i = 0; i < wayPoints; i++)
        {
            points[i] = RandomPoint();
        }
        
        Vector3 endPoint = points[wayPoints-1];
        Vector3 startPoint = a_CWanderer.transform.position;
        
        Array.Sort(points, (a, b) => 
            Vector3.Distance(a, startPoint) / Vector3.Distance(a, endPoint) -
            Vector3.Distance(b, startPoint) / Vector3.Distance(b, endPoint) < 0 ? -1 : 1);
        
        for (int i = 0; i < wayPoints; i++)
        {
            a_CWanderer.AddWaypoint(points[i]);
        }
    }
    #endregion Waypoint Provider

    private void Start()
    {
        m_CMesh = GetComponent<MeshCollider>().sharedMesh;
        
        m_fCumulativeArea = new float[m_CMesh.triangles.Length / 3];
        
        // calculate area information
        for (int i = 0; i < m_CMesh.triangles.Length; i += 3)
        {
            Vector3 a = m_CMesh.vertices[m_CMesh.triangles[i]];
            Vector3 b = m_CMesh.vertices[m_CMesh.triangles[i+1]];
            Vector3 c = m_CMesh.vertices[m_CMesh.triangles[i+2]];
            
            float area = Mathfx.TriangleArea(a, b, c);
            m_fTotalArea = m_fTotalArea + area;
            
            m_fCumulativeArea[i/3] = m_fTotalArea;
        }
        
        // prestart a bunch of Wanderers
        int wanderersToPrestart = AverageWanderersToPrestart +
            UnityEngine.Random.Range(-WanderersToPrestartRandomness, WanderersToPrestartRandomness);
        
        for (int i = 0; i < wanderersToPrestart; i++)
        {
            SpawnWanderer(RandomPoint());
        }
        
        m_fNextSpawnTime = Time.time + 
            UnityEngine.Random.Range(0.0f, AverageSpawnTime);
    }
    
    /// <summary>
    /// Since the mesh collider can have many different sized triangles, choose in an even
    /// way between them. Can do O(1) search here ideally but for speed's sake O(logn) search
    /// is good enough.
    /// </summary>
    /// <returns>the random triangle index/3</returns>
    private int RandomTriangleByArea()
    {
        // find a random place along the length of the area
        float pointOnLine = UnityEngine.Random.Range(0, m_fTotalArea);
        
        int high = m_fCumulativeArea.Length;
        int low = 0;
        
        // do a binary search
        
        int search = (high-low) / 2 + low;
        while(true)
        {
            if (m_fCumulativeArea[search] >= pointOnLine)
            {
                // in the mid range
                if (search == 0 || m_fCumulativeArea[search-1] < pointOnLine)
                {
                    return search;
                }
                // to lower half
                high = search;
                search = (high-low) / 2 + low;
            }
            else
            {
                // to upper half
                low = search;
                search = (high-low) / 2 + low;
            }
        }
    }
    
    /// <summary>
    /// Returns a random point on the surface of the mesh collider.
    /// </summary>
    private Vector3 RandomPoint()
    {
        int triangle = RandomTriangleByArea();
        Vector3 toReturn = Randomx.PointInTriangle(
            m_CMesh.vertices[m_CMesh.triangles[triangle * 3]],
            m_CMesh.vertices[m_CMesh.triangles[triangle * 3 + 1]],
            m_CMesh.vertices[m_CMesh.triangles[triangle * 3 + 2]]);
        
        return this.transform.TransformPoint(toReturn);
    }
    
    private void Update() 
    {
        if (AverageSpawnTime >= 0 && Time.time > m_fNextSpawnTime)
        {
            SpawnWanderer(RandomPoint());
            
            m_fNextSpawnTime = Time.time + AverageSpawnTime + 
                UnityEngine.Random.Range(-SpawnTimeRandomness, SpawnTimeRandomness);
        }
    }
    
    
    /// <summary>
    /// Spawns a wanderer at a given spawn point.
    /// </summary>
    /// <param name="a_vStartPoint">Location to spawn the Wanderer at.</param>
    private void SpawnWanderer(Vector3 a_vStartPoint)
    {   
        Wanderer newWanderer = Instantiate(
            WandererPrefabs[UnityEngine.Random.Range(0, WandererPrefabs.Length)],
            a_vStartPoint,
            Quaternion.identity) as Wanderer;
        
        // interface with the wanderer
        newWanderer.WaypointProvider = this;
        newWanderer.Compression = Compression;
        
        GetWaypoints(newWanderer);
    }
}
