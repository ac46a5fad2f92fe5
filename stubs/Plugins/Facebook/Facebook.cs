// Marker for the Facebook.Unity namespace (the Facebook SDK, not here): the save imports it and uses
// nothing from it.
namespace Facebook.Unity
{
    public static class FacebookSdk
    {
    }
}
