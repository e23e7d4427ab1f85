using UnityEngine;

/// <summary>
/// This class manages the 'flying' objects (half moons and the bee) in the
/// forest.
/// </summary>
public class FlightManager : MonoBehaviour
{
    // End points where fliers appear and disappear to
    public Transform[] EndPoints;

    // Hover points along which fliers will fly over
    public Transform[] HoverPoints;
    
    // Average points for hover points
    public int AverageHoverPoints;
    public int HoverPointsRandomness; // maximum difference from average per fly
    
    // fliers that will be spawned
    public TransientFlier[] FlierPrefabs;
    
    // average time between spawn events of flier clouds
    public float AverageSpawnTime;
    // maximum difference from average
    public float SpawnTimeRandomness;
    
    // average number of fliers to prestart with
    public int AverageFliersToPrestart;
    // maximum difference from average
    public int FliersToPrestartRandomness;
    
    private float m_fNextSpawnTime;
    
    // prestarting and spawning again
    private void Start()
    {
        // prestart a number of fliers
        int fliersToPrestart = AverageFliersToPrestart +
            Random.Range(-FliersToPrestartRandomness, FliersToPrestartRandomness);
        
        // fly them away!
        for (int i = 0; i < fliersToPrestart; i++)
        {
            SpawnFlier(HoverPoints[Random.Range(0, HoverPoints.Length)].position,
                       Random.Range(0, AverageHoverPoints));
        }
        
        m_fNextSpawnTime = Time.time + Random.Range(0.0f, AverageSpawnTime);
    }

    /// <summary>
    /// Spawns a flier at a point and randomly populates it with Hover Points
    /// </summary>
    /// <param name="a_vStartPoint">Location to spawn the flier at.</param>
    /// <param name="a_nHoverPoints">Max number of hover points it can add.
    /// </param>
    private void SpawnFlier(Vector3 a_vStartPoint, int a_nHoverPoints)
    {   
        TransientFlier newFlier = Instantiate(
            FlierPrefabs[Random.Range(0, FlierPrefabs.Length)],
            a_vStartPoint,
            Quaternion.identity) as TransientFlier;
        newFlier.AddHoverPoint(newFlier.transform.position);
        
        for (int i = 0; i < a_nHoverPoints; i++)
        {
            while (!newFlier.AddHoverPoint(
                   HoverPoints[Random.Range(0, HoverPoints.Length)].position))
            {
                // that point was too near, try again
            }
        }
        
        // add the last end point
        newFlier.AddHoverPoint(EndPoints[Random.Range(0, EndPoints.Length)].position);
    }
    
    private void Update()
    {
        if (Time.time > m_fNextSpawnTime)
        {
            // spawn a flier from end point to end point
            SpawnFlier(EndPoints[Random.Range(0, EndPoints.Length)].position,
                       AverageHoverPoints + Random.Range(-HoverPointsRandomness, HoverPointsRandomness));
            
            m_fNextSpawnTime = Time.time + AverageSpawnTime +
                Random.Range(-SpawnTimeRandomness, SpawnTimeRandomness);
        }
    }
}
