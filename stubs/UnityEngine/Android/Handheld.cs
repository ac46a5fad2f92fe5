// Stand-in for UnityEngine.Handheld (Unity engine, not rebuilt): the stand-in phone has no vibrator.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
