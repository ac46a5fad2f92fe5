/// <summary>
/// Holds fixed read-only build metadata strings: display name, identifier and version.
/// </summary>
public static class HutchBundleInfo
{
	public static readonly string productName = "Rebel Racing";
	
	public static readonly string identifier = "com.calvatec.rebelracing";
	
	public static readonly string version = "0.36.01";
}
