// Stand-in for UnityEngine.AudioListener (Unity engine, not rebuilt): nothing is heard; it holds the
// master volume and pause.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
