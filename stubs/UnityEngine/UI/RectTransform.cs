// Stand-in for UnityEngine.RectTransform (Unity UI layout rectangle: plain values, with the rect worked out from the anchors as the engine does).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>Changing the anchors keeps anchoredPosition, as in the engine.</summary>
        public Vector2 anchorMin
        {
            get => anchorMinValue;
            set { Vector2 p = anchoredPosition; anchorMinValue = value; anchoredPosition = p; }
        }

        public Vector2 anchorMax
        {
            get => anchorMaxValue;
            set { Vector2 p = anchoredPosition; anchorMaxValue = value; anchoredPosition = p; }
        }

        public Vector2 pivot
        {
            get => pivotValue;
            set { Vector2 p = anchoredPosition; pivotValue = value; anchoredPosition = p; }
        }

        /// <summary>The pivot's position relative to the anchor reference point in the parent's rectangle (the local position's x and y).</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector2(localPosition.x - reference.x, localPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }

        /// <summary>The rectangle in local space: its size is sizeDelta plus the anchors' share of the parent's size.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentSize();
                Vector2 size = sizeDelta + Vector2.Scale(anchorMaxValue - anchorMinValue, parentSize);
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        /// <summary>The lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivotValue);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivotValue);
            }
        }

        /// <summary>The upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivotValue);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivotValue);
            }
        }

        /// <summary>Makes the rectangle that size along the axis, keeping the anchors.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 parentSize = ParentSize();
            Vector2 delta = sizeDelta;
            float share = (i == 0 ? anchorMaxValue.x - anchorMinValue.x : anchorMaxValue.y - anchorMinValue.y) * (i == 0 ? parentSize.x : parentSize.y);
            if (i == 0) delta.x = size - share;
            else delta.y = size - share;
            sizeDelta = delta;
        }

        private Vector2 ParentSize()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            return new Vector2(r.width, r.height);
        }

        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            Vector2 anchor = anchorMinValue + Vector2.Scale(anchorMaxValue - anchorMinValue, pivotValue);
            return new Vector2(r.x + anchor.x * r.width, r.y + anchor.y * r.height);
        }
    }
}
