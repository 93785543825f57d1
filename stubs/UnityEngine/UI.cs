// Stand-in for Unity's UnityEngine.UI: graphics (Graphic, Image, Text) are holders of what is set on
// them and draw nothing; ScrollRect moves its content with the drag; LayoutRebuilder runs the layout
// of the rects marked for rebuild once a frame, after LateUpdate, as the canvas update does.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        /// <summary>Fills the mesh that the canvas would draw; nothing is drawn here.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public class Image : Graphic
    {
        public Sprite overrideSprite { get; set; }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    /// <summary>Holds the vertices that a graphic fills in OnPopulateMesh.</summary>
    public class VertexHelper
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public void Clear()
        {
            _positions.Clear();
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool _dragging;
        private Vector2 _pointerStart;
        private Vector3 _contentStart;

        public RectTransform content { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            _dragging = true;
            _pointerStart = eventData.position;
            _contentStart = content.localPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive()) return;
            content.localPosition = _contentStart + (Vector3)(eventData.position - _pointerStart);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }
    }

    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController
    {
    }

    public static class LayoutRebuilder
    {
        private static readonly List<RectTransform> _marked = new List<RectTransform>();

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (!_marked.Contains(rect)) _marked.Add(rect);
        }

        /// <summary>Lays out each marked rect: sizes bottom-up, then positions top-down, horizontal before vertical.</summary>
        internal static void Rebuild()
        {
            RectTransform[] marked = _marked.ToArray();
            _marked.Clear();
            foreach (RectTransform rect in marked)
            {
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                Calculate(rect, true);
                Set(rect, true);
                Calculate(rect, false);
                Set(rect, false);
            }
        }

        private static void Calculate(Transform t, bool horizontal)
        {
            foreach (Transform child in t) if (child.gameObject.activeInHierarchy) Calculate(child, horizontal);
            foreach (ILayoutElement element in t.GetComponents<ILayoutElement>())
            {
                if (!(element is Behaviour b) || !b.isActiveAndEnabled) continue;
                if (horizontal) element.CalculateLayoutInputHorizontal();
                else element.CalculateLayoutInputVertical();
            }
        }

        private static void Set(Transform t, bool horizontal)
        {
            foreach (ILayoutController controller in t.GetComponents<ILayoutController>())
            {
                if (!(controller is Behaviour b) || !b.isActiveAndEnabled) continue;
                if (horizontal) controller.SetLayoutHorizontal();
                else controller.SetLayoutVertical();
            }
            foreach (Transform child in t) if (child.gameObject.activeInHierarchy) Set(child, horizontal);
        }
    }
}
