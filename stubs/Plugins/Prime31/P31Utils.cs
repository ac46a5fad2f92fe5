// Marker for the P31.Utils namespace (Prime31's utilities, not here): the car loader imports it and
// uses nothing from it.
namespace P31.Utils
{
    public static class P31Utils
    {
    }
}
