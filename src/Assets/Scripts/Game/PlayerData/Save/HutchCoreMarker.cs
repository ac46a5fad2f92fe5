namespace Hutch.Core
{
	/// <summary>
	/// CarDataUtils and FTUEInputBlocker name this namespace, and use nothing from it: it holds only this marker.
	/// </summary>
	internal static class HutchCoreMarker
	{
	}
}
