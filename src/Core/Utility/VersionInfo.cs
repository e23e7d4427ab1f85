/// <summary>
/// Compile-time constants naming the product, the build target and a revision number.
/// </summary>
public static class VersionInfo
{
	public const string ProductName = "Bradafen";
	public const string TargetName = "Standalone";
	public const int Revision = 1;
}
