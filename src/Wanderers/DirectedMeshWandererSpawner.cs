/*
 * Spawns Wanderer instances on a mesh and hands them routes. Start sums the MeshCollider mesh's
 * triangle areas into a cumulative table, prestarts a random number of wanderers at area-weighted
 * random surface points, and schedules spawning; Update then spawns a wanderer at a random
 * StartPoint each time one is due. Every spawned wanderer gets this object as its waypoint
 * provider, the Compression value, and a route of random surface points ordered toward a randomly
 * chosen EndPoint, ending at that point.
 */
using UnityEngine;

[RequireComponent( typeof( MeshCollider ) ) ]
public class DirectedMeshWandererSpawner : MonoBehaviour, IWandererWaypointProvider
{	
	public Vector2 Compression;
	public float AverageSpawnTime;
	public float SpawnTimeRandomness;
	public Transform[] StartPoints;
	public Transform[] EndPoints;
	
	public int AverageWaypoints;
	public int WaypointRandomness;
	public Wanderer[] WandererPrefabs;
	
	public int AverageWanderersToPrestart;
	public int WanderersToPrestartRandomness;
	
	private Mesh m_CMesh;
	private float m_fTotalArea;
	private float[] m_fCumulativeArea;
	private float m_fNextSpawnTime;

	/// <summary>
	/// Builds a route for a_CWanderer from its current position. The count uses integer
	/// Random.Range, whose upper bound is exclusive, so 5 ± 2 gives 3 to 6 points before the end
	/// point.
	/// </summary>
	public void GetWaypoints( Wanderer a_CWanderer )
	{
		int l_iWaypointCount = AverageWaypoints + Random.Range( -WaypointRandomness, WaypointRandomness );
		Vector3[] l_vWaypoints = new Vector3[ l_iWaypointCount ];
		
		// Fill out the array with random points (we'll sort them out later)
		for( int i = 0; i < l_iWaypointCount; ++i )
		{
			l_vWaypoints[ i ] = RandomPoint();
		}
		
		// Sort points based on the percentage distance along the line that they are
		Vector3 l_vEndPoint = EndPoints[ Random.Range( 0, EndPoints.Length ) ].position;
		Vector3 l_vStartPoint = a_CWanderer.transform.position;
		// Orders points by their distance from the start divided by their distance from the end,
		// so points near the start come first, e.g. a point 2 from start and 8 from end scores
		// 0.25 and precedes one at 6 and 4, which scores 1.5.
		System.Array.Sort<Vector3>( l_vWaypoints, delegate( Vector3 a, Vector3 b )
				{
					return ( ( Vector3.Distance( a, l_vStartPoint ) / Vector3.Distance( a, l_vEndPoint ) ) -
                        ( Vector3.Distance( b, l_vStartPoint ) / Vector3.Distance( b, l_vEndPoint ) ) < 0 ) ? -1 : 1;
				} );
		
		// Give those points to the wanderer, and add the end point
		for( int i = 0; i < l_iWaypointCount; ++i )
		{
			a_CWanderer.AddWaypoint( l_vWaypoints[ i ] );
		}
		// The chosen end point is always the last waypoint.
		a_CWanderer.AddWaypoint( l_vEndPoint );
	}

	void Start() 
	{
		// Extract the mesh and its triangles/vertices
		m_CMesh = GetComponent<MeshCollider>().sharedMesh;
		
		// The triangle list holds three vertex indices per triangle, so there is one
		// cumulative-area slot per triangle.
		m_fCumulativeArea = new float[ m_CMesh.triangles.Length / 3 ];
		
		for( int i = 0; i < m_CMesh.triangles.Length; i += 3 )
		{
			Vector3 l_vPointA = m_CMesh.vertices[ m_CMesh.triangles[ i ] ];
			Vector3 l_vPointB = m_CMesh.vertices[ m_CMesh.triangles[ i + 1 ] ];
			Vector3 l_vPointC = m_CMesh.vertices[ m_CMesh.triangles[ i + 2 ] ];
			float l_fArea = Mathfx.TriangleArea( l_vPointA, l_vPointB, l_vPointC );

			// Each slot holds the area of all triangles up to and including this one, e.g. areas
			// 2, 3, 5 give 2, 5, 10 with a total of 10.
			m_fTotalArea += l_fArea;
			m_fCumulativeArea[ i / 3 ] = m_fTotalArea;
		}

		// Spawn new wanderers
		int l_iWanderersToPrestart = AverageWanderersToPrestart + Random.Range( -WanderersToPrestartRandomness, WanderersToPrestartRandomness );
		for( int i = 0; i < l_iWanderersToPrestart; ++i )
		{
			SpawnWanderer( RandomPoint() );
		}

		// The first timed spawn falls at a random point within AverageSpawnTime; later spawns use
		// AverageSpawnTime ± SpawnTimeRandomness.
		m_fNextSpawnTime = Time.time + Random.Range( 0, AverageSpawnTime );
	}
	
	/// <summary>
	/// Picks a triangle with probability proportional to its area by binary search for the first
	/// cumulative entry at or above a random draw. With cumulative 2, 5, 10 and a draw of 4, the
	/// first mid is 1; 5 ≥ 4 and 2 &lt; 4, so triangle 1 is returned.
	/// </summary>
	private int RandomTriangleByArea()
	{
		float l_fRandom = Random.Range( 0f, m_fTotalArea );
		
		// Use a binary search of our array to find the first cumulative area that is greater than our random number.
		int l_iLowerBound = 0;
		int l_iUpperBound = m_fCumulativeArea.Length;
		
		int l_iMid = ( ( l_iUpperBound - l_iLowerBound ) / 2 ) + l_iLowerBound;
		
		while( true )
		{
			if( m_fCumulativeArea [ l_iMid ] >= l_fRandom )
			{
				if( l_iMid == 0 || m_fCumulativeArea [ l_iMid - 1 ] < l_fRandom )
				{
					return l_iMid;
				}
				else
				{
					l_iUpperBound = l_iMid;
					l_iMid = ( ( l_iUpperBound - l_iLowerBound ) / 2 ) + l_iLowerBound;
				}
			}
			else
			{
				l_iLowerBound = l_iMid;
				l_iMid = ( ( l_iUpperBound - l_iLowerBound ) / 2 ) + l_iLowerBound;
			}
		}
	}
	
	/// <summary>
	/// Samples a point inside an area-weighted triangle in mesh local space, then maps it to world
	/// space through this transform.
	/// </summary>
	private Vector3 RandomPoint()
	{
		int l_iTriangle = RandomTriangleByArea();
		
		Vector3 l_vPoint = Randomx.PointInTriangle( m_CMesh.vertices[ m_CMesh.triangles[ l_iTriangle * 3 ] ],
		                                           m_CMesh.vertices[ m_CMesh.triangles[ l_iTriangle * 3 + 1 ] ],
		                                           m_CMesh.vertices[ m_CMesh.triangles[ l_iTriangle * 3 + 2 ] ] );
		
		// Convert position to world space and return it
		return transform.TransformPoint( l_vPoint );
	}

	void Update()
	{
		if( Time.time > m_fNextSpawnTime )
		{
			// Timed spawns start at a random StartPoint, not on the mesh surface.
			SpawnWanderer( StartPoints [ Random.Range( 0, StartPoints.Length ) ].position );
			m_fNextSpawnTime = Time.time + AverageSpawnTime + Random.Range( -SpawnTimeRandomness, SpawnTimeRandomness );
		}
	}
	
	/// <summary>
	/// GetWaypoints reads the new wanderer's position as the route start, so it runs after the
	/// instance is placed at a_vStartPoint.
	/// </summary>
	private void SpawnWanderer( Vector3 a_vStartPoint )
	{
		Wanderer l_CInstance = Instantiate( WandererPrefabs[ Random.Range( 0, WandererPrefabs.Length ) ],
		                                      a_vStartPoint, Quaternion.identity ) as Wanderer;
		
		l_CInstance.WaypointProvider = this;
		l_CInstance.Compression = Compression;
		GetWaypoints( l_CInstance );
	}
}
