/*
 * Places a soldier's canvas at a screen-pixel point by measuring from the screen centre and
 * dividing by the canvas scale factor. Its sortingOrder property offsets the value it writes.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.InGame
{
    [RequireComponent(typeof(Canvas))]
    public class SoldierCanvasBehaviour : MonoBehaviour
    {
        [HideInInspector]
        public uint agentId;
        [HideInInspector]
        public GameObject actor;

        /// <summary>
        /// The setter stores value - 50 and the getter returns the stored order, so setting 100
        /// reads back as 50.
        /// </summary>
        public int sortingOrder { get { return _canvas != null ? _canvas.sortingOrder : 0; } set { if (_canvas != null) _canvas.sortingOrder = value - 50; } }

        private Canvas _canvas;
        private RectTransform _rectTransform;

        /// <summary>
        /// Example: on a 1920x1080 screen with scaleFactor 2, point (1460, 540) becomes (500, 0)
        /// from the centre, then (250, 0) local.
        /// </summary>
        public void SetScreenPosition(Vector3 screenPos)
        {
            if (_rectTransform != null)
            {
                screenPos.x -= 0.5f * Screen.width;
                screenPos.y -= 0.5f * Screen.height;
                screenPos.z = 0f;

                screenPos.x /= _canvas.scaleFactor;
                screenPos.y /= _canvas.scaleFactor;

                _rectTransform.localPosition = screenPos;
            }
        }

        /// <summary>
        /// Until Start has run, _rectTransform is null and SetScreenPosition does nothing.
        /// </summary>
        private void Start()
        {
            _canvas = GetComponent<Canvas>();
            _rectTransform = GetComponent<RectTransform>();
        }
    }
}
