namespace RENDABEX.Common.Logging
{
  /// <summary>
  /// The QuickSheet asset files name this namespace, and use nothing from it: it holds only this marker.
  /// </summary>
  internal static class LoggingMarker
  {
  }
}
