/// <summary>
/// Holds a fixed version string as a static read-only field.
/// </summary>
public static class CurrentBundleVersion
{
	public static readonly string version = "1.0.0";
}
