using UnityEngine;

/// <summary>
/// Flier that spawns in levels and doesn;t get killed until the scene is
/// changed. It can be spawned into scenes, but will not be able to move to
/// spawn points that don;t exist, so I never recommend it as a game object.
/// </summary>
public class PersistentFlier : Flier 
{
	[SerializeField] protected Transform[] HoverPoints;
	
	private int m_nLastHoverPointIndex = -1;
	
	protected override Vector3 GetNextHoverPoint()
	{
		if (HoverPoints.Length < 2)
		{
			return Vector3.zero;
		}
		
		int nNextHoverPointIndex;
		do
		{
			nNextHoverPointIndex = Random.Range(0, HoverPoints.Length);
		}
		while (nNextHoverPointIndex == m_nLastHoverPointIndex);
		
		m_nLastHoverPointIndex = nNextHoverPointIndex;
		
		return HoverPoints[nNextHoverPointIndex].position;
	}
}
