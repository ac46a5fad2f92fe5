// Marker for the P31RestKit namespace (Prime31's REST kit, not here): files import it and use nothing from it.
namespace P31RestKit
{
    public static class P31RestKit
    {
    }
}
