// Stand-in for UnityEngine.Sprite (Unity engine, not rebuilt): a rectangle of a texture with a pivot and
// a pixels-per-unit scale, from which it answers its size in pixels and its bounds in world units.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_texture;
        [SerializeField] Rect m_rect;
        [SerializeField] Vector2 m_pivot;
        [SerializeField] float m_pixelsPerUnit = 100f;
        [SerializeField] Vector4 m_border;

        // The blank placeholder that Resources.Load makes for missing art: the whole of a blank texture.
        Sprite()
        {
            m_texture = new Texture2D();
            m_rect = new Rect(0f, 0f, m_texture.width, m_texture.height);
            m_pivot = m_rect.size * 0.5f;
        }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, Vector4 border)
        {
            m_texture = texture;
            m_rect = rect;
            m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            m_pixelsPerUnit = pixelsPerUnit;
            m_border = border;
        }

        // pivot is relative to the rect (0..1), as Unity takes it; the pivot property answers it in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite(texture, rect, pivot, pixelsPerUnit, Vector4.zero);
        }

        public Texture2D texture { get { return m_texture; } }
    }
}
