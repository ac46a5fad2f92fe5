// Stand-in for UnityEngine.ScreenCapture (Unity engine, not rebuilt): writes the screen, as
// Texture2D.ReadPixels reads it, to a PNG file under persistentDataPath, where a phone build writes it.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, filename), shot.EncodeToPNG());
        }
    }
}
