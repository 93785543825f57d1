// Stand-in for Unity's RectTransform and its helpers (Rect, RectOffset, DrivenRectTransformTracker):
// a Transform with anchors, pivot and size; its rect follows the parent's rect, the anchored position and
// offsets are read and written through the local position and size as in Unity, and
// SetInsetAndSizeFromParentEdge places it as the UI layout does.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
        }

        public float xMin
        {
            get { return x; }
            set
            {
                width += x - value;
                x = value;
            }
        }

        public float xMax
        {
            get { return x + width; }
            set { width = value - x; }
        }

        public float yMin
        {
            get { return y; }
            set
            {
                height += y - value;
                y = value;
            }
        }

        public float yMax
        {
            get { return y + height; }
            set { height = value - y; }
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        [SerializeField] private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        /// <summary>
        /// The anchor and pivot setters here only store the value and keep localPosition, so
        /// anchoredPosition shifts instead. Unity keeps anchoredPosition and moves the rect when
        /// anchors or pivot change, and also when the parent's rect changes.
        /// </summary>
        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        /// <summary>The point of the parent's rect that the pivot is placed from: the pivot's place between the anchors.</summary>
        private Vector2 anchorReference
        {
            get
            {
                if (!(parent is RectTransform p)) return Vector2.zero;
                Rect parentRect = p.rect;
                return new Vector2(parentRect.x + parentRect.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                    parentRect.y + parentRect.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
            }
        }

        /// <summary>The pivot's position from the anchor reference point.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - anchorReference; }
            set
            {
                Vector2 position = anchorReference + value;
                localPosition = new Vector3(position.x, position.y, localPosition.z);
            }
        }

        /// <summary>The lower left corner from the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                _sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        /// <summary>The upper right corner from the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                _sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        /// <summary>The rectangle in local space: the parent's size between the anchors plus sizeDelta, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = parent is RectTransform p ? p.rect.size : Vector2.zero;
                float width = parentSize.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                float height = parentSize.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                return new Rect(-_pivot.x * width, -_pivot.y * height, width, height);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom;
            float anchor = edge == Edge.Top || edge == Edge.Right ? 1f : 0f;
            Rect parentRect = parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
            Vector3 position = localPosition;
            if (vertical)
            {
                _anchorMin.y = _anchorMax.y = anchor;
                _sizeDelta.y = size;
                float anchored = anchor == 1f ? -inset - size * (1f - _pivot.y) : inset + size * _pivot.y;
                position.y = parentRect.y + parentRect.height * anchor + anchored;
            }
            else
            {
                _anchorMin.x = _anchorMax.x = anchor;
                _sizeDelta.x = size;
                float anchored = anchor == 1f ? -inset - size * (1f - _pivot.x) : inset + size * _pivot.x;
                position.x = parentRect.x + parentRect.width * anchor + anchored;
            }
            localPosition = position;
        }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public int horizontal
        {
            get { return left + right; }
        }

        public int vertical
        {
            get { return top + bottom; }
        }
    }

    [System.Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        AnchoredPositionX = 2,
        AnchoredPositionY = 4,
        Anchors = 3840
    }

    /// <summary>Records which RectTransforms a layout drives (the editor locks them); nothing else reads it.</summary>
    public struct DrivenRectTransformTracker
    {
        private List<RectTransform> _driven;

        /// <summary>
        /// driver and drivenProperties are ignored here. Only the RectTransform is listed, while
        /// Unity's editor locks just the named properties.
        /// </summary>
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
            if (_driven == null) _driven = new List<RectTransform>();
            _driven.Add(rectTransform);
        }

        public void Clear()
        {
            if (_driven != null) _driven.Clear();
        }
    }
}
