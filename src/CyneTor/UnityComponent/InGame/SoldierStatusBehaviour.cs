/*
 * Keeps one small icon per active status under this transform, pooling icons that were removed.
 * AddStatus takes a pooled icon, builds a new one, or restarts the one already shown, then pops it
 * in with an alpha fade and a scale bounce. RemoveStatus fades an icon out, and iTween's
 * completion callback RequeueStatus moves it from the displayed dictionary back to the pool and
 * deactivates it. AddStatus is an iterator, so its body runs only when started as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using CyneTor.Enum;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.UnityComponent.InGame
{
    using SF = CyneTor;
    using UC = CyneTor.UnityComponent;

	public class SoldierStatusBehaviour : MonoBehaviour
	{
        /// <summary>
        /// Status type to the icon currently shown for it; an entry stays here until its fade-out
        /// completes, not from the moment RemoveStatus is called.
        /// </summary>
        private Dictionary<StatusEnum, GameObject> _displayedStatuses = new Dictionary<StatusEnum, GameObject>();
        /// <summary>
        /// Deactivated icons ready for reuse by any status type; they keep their previous sprite
        /// until AddStatus assigns one.
        /// </summary>
        private Queue<GameObject> _unusedStatuses = new Queue<GameObject>();

        private static readonly string STATUS = "Status";

        public SoldierStatusBehaviour()
        {

        }

        public IEnumerator AddStatus(StatusEnum statusType, Sprite statusIcon)
        {
            GameObject statusGO = null;

            // Check if we can reuse a status
            if (!_displayedStatuses.ContainsKey(statusType))
            {
                if (_unusedStatuses.Count == 0)
                {
                    // New icons get an 18 by 18 size and no raycast target so they do not
                    // intercept pointer input.
                    statusGO = new GameObject(STATUS, typeof(Image));
                    statusGO.name = statusType.ToString();
                    statusGO.transform.SetParent(transform);

                    RectTransform statusTransform = statusGO.GetComponent<RectTransform>();
                    statusTransform.position = Vector3.zero;
                    statusTransform.sizeDelta = new Vector2(18f, 18f);

                    Image img = statusGO.GetComponent<Image>();
                    img.raycastTarget = false;
                }
                else
                {
                    // A pooled icon is renamed after its new status; the sprite is assigned below.
                    statusGO = _unusedStatuses.Dequeue();
                    statusGO.name = statusType.ToString();
                }

                _displayedStatuses.Add(statusType, statusGO);

                statusGO.GetComponent<Image>().sprite = statusIcon;
                statusGO.SetActive(true);
            }
            else
            {
                // Already displayed: the sprite is not replaced, and stopping its tweens also
                // cancels a pending fade-out, so RequeueStatus for that removal does not run and
                // the icon stays. The coroutine then waits for the end of the frame before
                // replaying the pop-in.
                statusGO = _displayedStatuses[statusType];

                iTween.Stop(statusGO);
                yield return new WaitForEndOfFrame();
            }
            float fadeDuration = 0.30f;
            float bounceDuration = 0.4f;
            float startingScale = 0f;
            float endingScale = 1.0f;
            float startingAlpha = 0.0f;
            float endingAlpha = 1.0f;

            // Each update starts a Graphic cross-fade toward the tweened alpha over 0.3 seconds,
            // so the visible alpha trails the tween value.
            iTween.ValueTo(statusGO, iTween.Hash(
                "from", startingAlpha,
                "to", endingAlpha,
                "time", fadeDuration,
                "easeType", iTween.EaseType.easeOutCubic,
                "loopType", iTween.LoopType.none,
                "onupdate", (System.Action<float>)((value) =>
                {
                    statusGO.GetComponent<Image>().CrossFadeAlpha(value, fadeDuration, false);
                })
            ));

            // easeOutBack overshoots slightly above 1 before settling, so the icon bounces in over
            // 0.4 seconds; z scale stays 1.
            iTween.ValueTo(statusGO, iTween.Hash(
                "from", startingScale,
                "to", endingScale,
                "time", bounceDuration,
                "easeType", iTween.EaseType.easeOutBack,
                "loopType", iTween.LoopType.none,
                "onupdate", (System.Action<float>)((value) =>
                {
                    statusGO.transform.localScale = new Vector3(value, value, 1.0f);
                })
            ));
        }

        /// <summary>
        /// The status must be in the displayed dictionary; the indexer throws for a missing key.
        /// Completion calls RequeueStatus on this behaviour's GameObject with the icon and its key.
        /// </summary>
        public void RemoveStatus(StatusEnum statusType)
        {
            GameObject statusGO = _displayedStatuses[statusType];
            if(statusGO != null)
            {
                float fadeDuration = 0.30f;
                float startingAlpha = 1.0f;
                float endingAlpha = 0.0f;

                iTween.ValueTo(statusGO, iTween.Hash(
                    "from", startingAlpha,
                    "to", endingAlpha,
                    "time", fadeDuration,
                    "easeType", iTween.EaseType.easeOutCubic,
                    "loopType", iTween.LoopType.none,
                    "oncomplete", "RequeueStatus",
                    "oncompletetarget", gameObject,
                    "oncompleteparams", new object[] { statusGO, statusType},
                    "onupdate", (System.Action<float>)((value) =>
                    {
                        statusGO.GetComponent<Image>().CrossFadeAlpha(value, fadeDuration, false);
                    })
                ));
            }
        }

        /// <summary>
        /// Unpacks the two-element array passed as oncompleteparams: icon first, status key second.
        /// </summary>
        private void RequeueStatus(object[] args)
        {
            GameObject statusGO = (GameObject) args[0];
            StatusEnum statusKey = (StatusEnum) args[1];

            _unusedStatuses.Enqueue(statusGO);
            _displayedStatuses.Remove(statusKey);
            statusGO.SetActive(false);
        }

    }
}
