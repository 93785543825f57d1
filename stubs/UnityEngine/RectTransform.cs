// Stand-in for Unity's RectTransform and its helpers (Rect, RectOffset, DrivenRectTransformTracker):
// a Transform with anchors, pivot and size; its rect follows the parent's rect, and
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

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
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
