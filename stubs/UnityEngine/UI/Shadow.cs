// Stand-in for UnityEngine.UI.BaseMeshEffect and Shadow (Unity engine, not rebuilt): a shadow adds a
// copy of its Graphic's mesh, moved by the effect distance and tinted with the effect colour, under it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

        protected Shadow() { }

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            List<UIVertex> result = new List<UIVertex>(stream.Count * 2);
            foreach (UIVertex v in stream)
            {
                UIVertex shadow = v;
                shadow.position = v.position + new Vector3(m_EffectDistance.x, m_EffectDistance.y, 0f);
                Color32 tint = m_EffectColor;
                tint.a = (byte)(tint.a * v.color.a / 255);
                shadow.color = tint;
                result.Add(shadow);
            }
            result.AddRange(stream);
            vh.Clear();
            vh.AddUIVertexTriangleStream(result);
        }
    }
}
