// Stand-in for UnityEngine's RectTransform (plain, in-process): a Transform laid out in its parent's rect by anchors,
// pivot, anchoredPosition and sizeDelta. anchoredPosition is the stored value; localPosition x/y follow from it and the
// parent's rect, so resizing or changing the parent moves the rect as the anchors say.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchoredPosition;
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        RectTransform ParentRect { get { return m_Parent as RectTransform; } }

        // Where anchoredPosition is measured from, in the parent's local space (relative to the parent's pivot).
        Vector2 AnchorReference()
        {
            RectTransform p = ParentRect;
            if ((object)p == null) return Vector2.zero;
            Rect pr = p.rect;
            Vector2 a = new Vector2(m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x, m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y);
            return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
        }

        public override Vector3 localPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_LocalPosition.z); }
            set { Vector2 r = AnchorReference(); m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y); m_LocalPosition = new Vector3(0f, 0f, value.z); }
        }

        // Size = the parent's size spanned by the anchors plus sizeDelta; the rect is placed around the pivot.
        public Rect rect
        {
            get
            {
                RectTransform p = ParentRect;
                Rect pr = (object)p != null ? p.rect : new Rect();
                float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }
    }
}
