using System.Collections.Generic;

// Hover interaction tips; InteractTipSuppressor registers here whether its option holds the tips back.
public static class InteractTip
{
	public delegate bool SuppressorDelegate();

	public static List<SuppressorDelegate> Suppressors = new List<SuppressorDelegate>();
}
