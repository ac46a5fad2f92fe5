// Stand-in for UnityEngine.GL (Unity engine, not rebuilt): immediate-mode drawing draws nothing; it keeps
// the matrix stack and Begin/End pairing so that misuse is reported as Unity reports it.
namespace UnityEngine
{
    public static class GL
    {
        public const int QUADS = 7;

        static int s_matrixDepth;
        static int s_mode = -1;

        public static void PushMatrix() { s_matrixDepth++; }

        public static void PopMatrix()
        {
            if (s_matrixDepth == 0)
            {
                Debug.LogError("GL.PopMatrix: matrix stack underflow");
                return;
            }
            s_matrixDepth--;
        }

        public static void LoadPixelMatrix() { }

        public static void Begin(int mode)
        {
            if (s_mode >= 0)
            {
                Debug.LogError("GL.Begin: already inside a Begin/End block");
            }
            s_mode = mode;
        }

        public static void End()
        {
            if (s_mode < 0)
            {
                Debug.LogError("GL.End: no matching GL.Begin");
            }
            s_mode = -1;
        }

        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }
}
