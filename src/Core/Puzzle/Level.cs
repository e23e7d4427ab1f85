// Meta-states of a puzzle location.
public class Level
{
	public static class States
	{
		public const int ZoomedIn = 1;
	}
}
