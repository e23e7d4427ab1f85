using UnityEngine;

/// <summary>
/// A puzzle mechanic to be run in the UnityScene of Carpenter
/// </summary>
[AddComponentMenu("Activity/Safe Rings/Puzzle")]
public class SafeRingPuzzle : Puzzle
{
	public int[]					LightPositions;		// Stores which column should be lit by which ring in Rings
	public SafeRing[]				Rings;				// The rings in the puzzle
	public StateBool				InitializedVar;

	public override bool CanBeActive
	{
		get
		{
			return base.CanBeActive && System.Array.TrueForAll(Rings, delegate(SafeRing x)
	        {
				return x.ActiveVar != null && x.ActiveVar.Value;
			});
		}
	}

	protected override void Start()
	{
		base.Start();
		for (int i = 0; i < Rings.Length; ++i)
		{
			Rings[i].Index = i;
			Rings[i].ParentPuzzle = this;
			Rings[i].InitializePosition(!InitializedVar.Value);
		}
		InitializedVar.Value = true;
	}

	/// <summary>
	/// Called when the camera starts zooming in - turn off all the lights and assume the puzzle has not been completed
	/// </summary>
	protected void OnZoomupBeganOpening()
	{
		ShutOffRing(0);
		CheckComplete();
	}
	
	/// <summary>
	/// Iterates through all the lenses in all the rings and determines whether to light the corresponding light.
	/// Checks to see if they are all lit and if they are it fires off a coroutine.
	/// </summary>
	public void CheckComplete()
	{
		bool l_bSolved = true;

		for (int i = 0; i < LightPositions.Length; i++)
		{
			for (int j = 0; j < Rings.Length; j++)
			{
				if (!Rings[j].TryLight(i, LightPositions[i]))
				{
					l_bSolved = false;
					break;
				}
			}
		}
		
		if (l_bSolved)
			StartCoroutine(OnCompleted());
	}
	
	public void ShutOffRing(int a_nRingIndex)
	{
		for (int i = a_nRingIndex; i < Rings.Length; ++i)
		{
			Rings[i].ShutOff();
		}
	}
}
