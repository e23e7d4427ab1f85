public static class SystemInfox
{
	// No Direct3D renderer here, so no half-pixel offset.
	public static bool IsD3D
	{
		get { return false; }
	}
}
