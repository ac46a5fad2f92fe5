namespace Server
{
	/// <summary>
	/// The spreadsheet import files name this namespace, and use nothing from it: it holds only this marker.
	/// </summary>
	internal static class ServerMarker
	{
	}
}
