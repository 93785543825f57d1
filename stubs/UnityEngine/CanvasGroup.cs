// Stand-in for Unity's Canvas, CanvasGroup and CanvasRenderer: holders of sorting, alpha, color and
// material; a CanvasGroup whose interactable flag changes tells the UIBehaviours below it
// (OnCanvasGroupChanged), as the UI does; a canvas's root canvas is the topmost canvas above it.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private bool _interactable = true;

        public float alpha { get; set; } = 1f;

        public bool ignoreParentGroups { get; set; }

        public bool interactable
        {
            get { return _interactable; }
            set
            {
                if (_interactable == value) return;
                _interactable = value;
                foreach (UIBehaviour behaviour in GetComponentsInChildren<UIBehaviour>(true)) EngineLoop.Send(behaviour, "OnCanvasGroupChanged");
            }
        }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color _color = Color.white;
        private Material _material;

        public float GetAlpha()
        {
            return _color.a;
        }

        public void SetAlpha(float alpha)
        {
            _color.a = alpha;
        }

        public Color GetColor()
        {
            return _color;
        }

        public void SetColor(Color color)
        {
            _color = color;
        }

        public Material GetMaterial()
        {
            return _material;
        }

        /// <summary>
        /// The index is ignored and only one material is kept; Unity keeps one material per index,
        /// up to materialCount.
        /// </summary>
        public void SetMaterial(Material material, int index)
        {
            _material = material;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas canvas = t.GetComponent<Canvas>();
                    if (canvas != null) root = canvas;
                }
                return root;
            }
        }
    }
}
