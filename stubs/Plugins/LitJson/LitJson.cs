// Marker for the LitJson namespace (the LitJSON library, not here): CarData imports it and uses nothing
// from it.
namespace LitJson
{
    public static class LitJson
    {
    }
}
