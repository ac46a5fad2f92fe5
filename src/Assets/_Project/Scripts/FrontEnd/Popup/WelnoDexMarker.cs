namespace familyname.WelnoDex
{
    /// <summary>
    /// IAPPopupBase names this namespace, and uses nothing from it: it holds only this marker.
    /// </summary>
    internal static class WelnoDexMarker
    {
    }
}
