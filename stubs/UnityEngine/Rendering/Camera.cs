// Stand-in for UnityEngine.Camera (Unity engine, not rebuilt): rendering is not rebuilt; the camera holds
// its values and answers the real perspective projection from its transform, fieldOfView and the size of
// its target. PlayerLoop calls OnPreCull / OnPreRender / OnPostRender on scripts beside it, then
// Camera.onPostRender for each enabled camera with its target active.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPostRender;

        [SerializeField] float m_fieldOfView = 60f;
        [SerializeField] int m_eventMask = -1;
        [SerializeField] RenderTexture m_targetTexture;
        float m_aspect = -1f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Object o in PlayerLoop.LiveObjects(typeof(Camera), false))
                {
                    Camera camera = (Camera)o;
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
        public int eventMask { get { return m_eventMask; } set { m_eventMask = value; } }
        public RenderTexture targetTexture { get { return m_targetTexture; } set { m_targetTexture = value; } }

        // Width over height of the viewport unless set.
        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_aspect = value; }
        }

        // The viewport in pixels: the whole target texture, or the whole screen when there is none.
        public Rect pixelRect
        {
            get
            {
                float w = m_targetTexture != null ? m_targetTexture.width : Screen.width;
                float h = m_targetTexture != null ? m_targetTexture.height : Screen.height;
                return new Rect(0f, 0f, w, h);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        #region Projection

        Vector3 ToView(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

        // Half the width and height of the view at a depth in front of the camera.
        Vector2 HalfExtents(float depth)
        {
            float halfHeight = Mathf.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = ToView(position);
            Vector2 half = HalfExtents(view.z);
            return new Vector3(0.5f + 0.5f * view.x / half.x, 0.5f + 0.5f * view.y / half.y, view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
        }

        #endregion

        #region Rendering

        // The frame's Camera.onPostRender for every enabled camera, each with its target texture active; for
        // the frame driver to call.
        internal static void RaiseFrameCallbacks()
        {
            List<Camera> cameras = new List<Camera>();
            foreach (Object o in PlayerLoop.LiveObjects(typeof(Camera), false))
            {
                if (((Camera)o).enabled)
                {
                    cameras.Add((Camera)o);
                }
            }
            RenderTexture previous = RenderTexture.active;
            foreach (Camera camera in cameras)
            {
                RenderTexture.active = camera.m_targetTexture;
                onPostRender?.Invoke(camera);
            }
            RenderTexture.active = previous;
        }

        #endregion
    }
}
