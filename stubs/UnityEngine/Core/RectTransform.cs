// Stand-in for Unity's RectTransform (the engine is not available here).
namespace UnityEngine
{
    /// <summary>
    /// Lays out against the parent RectTransform's rect, or a zero rect when the parent is not one:
    /// the size is sizeDelta plus the anchor span times the parent size, placed around the pivot.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        private Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMinPoint = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxPoint = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Read-only here and fixed at the centre, unlike Unity, where pivot can be set.
        /// </summary>
        public Vector2 pivot
        {
            get { return pivotPoint; }
        }

        // Changing the anchors keeps anchoredPosition, as in Unity.
        public Vector2 anchorMin
        {
            get { return anchorMinPoint; }
            set
            {
                Vector2 p = anchoredPosition;
                anchorMinPoint = value;
                anchoredPosition = p;
            }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxPoint; }
            set
            {
                Vector2 p = anchoredPosition;
                anchorMaxPoint = value;
                anchoredPosition = p;
            }
        }

        private Rect parentRect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
            }
        }

        // The point in the parent's space that anchoredPosition is measured from.
        private Vector2 anchorReference
        {
            get
            {
                Rect r = parentRect;
                Vector2 anchor = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return new Vector2(r.x + anchor.x * r.width, r.y + anchor.y * r.height);
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - anchorReference; }
            set
            {
                Vector2 p = value + anchorReference;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Rect r = parentRect;
                Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, new Vector2(r.width, r.height));
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }
    }
}
