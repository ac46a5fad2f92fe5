// Marker for the UnityEngine.Networking namespace (Unity engine, not rebuilt): the spreadsheet builders
// import it and use nothing from it; the game downloads through WWW.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
