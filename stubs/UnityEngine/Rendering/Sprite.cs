// Stand-in for UnityEngine.Sprite (Unity engine, not rebuilt): its texture; Create checks the rectangle
// it is given against the texture, as Unity does.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_texture;

        // The blank placeholder that Resources.Load makes for missing art: the whole of a blank texture.
        Sprite() { m_texture = new Texture2D(); }

        Sprite(Texture2D texture) { m_texture = texture; }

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
            return new Sprite(texture);
        }

        public Texture2D texture { get { return m_texture; } }
    }
}
