// Stands in for the Unity engine: RectTransform layout, with Unity's relations between its values.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        float localZ;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Setting it keeps anchoredPosition and sizeDelta.
        /// </summary>
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The lower-left corner from the lower-left anchor; setting it moves that corner only.
        /// </summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, new Vector2(1, 1) - pivot);
            }
        }

        /// <summary>
        /// The upper-right corner from the upper-right anchor; setting it moves that corner only.
        /// </summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, new Vector2(1, 1) - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        /// <summary>
        /// In local units around the pivot; a root's size is its sizeDelta.
        /// </summary>
        public Rect rect
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                Vector2 size = sizeDelta;
                if (parentRect != null)
                {
                    size += Vector2.Scale(parentRect.rect.size, anchorMax - anchorMin);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// The pivot from the parent's pivot: anchoredPosition plus the anchors' point at this pivot.
        /// </summary>
        public override Vector3 localPosition
        {
            get
            {
                Vector2 position = anchorReference + anchoredPosition;
                return new Vector3(position.x, position.y, localZ);
            }
            set
            {
                anchoredPosition = (Vector2)value - anchorReference;
                localZ = value.z;
            }
        }

        Vector2 anchorReference
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                if (parentRect == null)
                {
                    return new Vector2(0, 0);
                }
                Rect area = parentRect.rect;
                return area.position + Vector2.Scale(area.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot));
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The point from rect's pivot in rect's own units; screen (0, 0) is the root rect's lower-left
        /// corner. Only the overlay case is served: cam is not read.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            RectTransform parentRect = rect.parent as RectTransform;
            if (parentRect == null)
            {
                localPoint = screenPoint + rect.rect.position;
                return true;
            }
            ScreenPointToLocalPointInRectangle(parentRect, screenPoint, cam, out localPoint);
            localPoint -= (Vector2)rect.localPosition;
            localPoint = new Vector2(localPoint.x / rect.localScale.x, localPoint.y / rect.localScale.y);
            return true;
        }
    }
}
