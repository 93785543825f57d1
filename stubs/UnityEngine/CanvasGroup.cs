// Stand-in for Unity's CanvasGroup and CanvasRenderer: holders of alpha; a CanvasGroup whose
// interactable flag changes tells the UIBehaviours below it (OnCanvasGroupChanged), as the UI does.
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
        private float _alpha = 1f;

        public float GetAlpha()
        {
            return _alpha;
        }

        public void SetAlpha(float alpha)
        {
            _alpha = alpha;
        }
    }
}
