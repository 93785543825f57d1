/*
 * Shows one ability entry on a soldier sheet: its name, icon, description and, optionally, the
 * level that unlocks it. Init builds the ability icon and a lock overlay once and registers them
 * with the LockWidget. SetAbilityData then fills in the data and lets LockWidget apply the locked
 * or unlocked look from the soldier's lock state. _cap may be left unassigned, and both methods
 * skip it in that case.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Helper;
using CyneTor.Tool;
using CyneTor.Model;

namespace CyneTor.Widget
{
    public class SoldierInfoSheetAbilityWidget : MonoBehaviour
    {
        [SerializeField]
        protected Transform _abilityRoot;
        [SerializeField]
        protected GameObject _abilityPrefab;

        [SerializeField]
        protected LockWidget _lockWidget;

        [SerializeField]
        protected CustomText _name;
        [SerializeField]
        protected CustomText _description;
        [SerializeField]
        protected CustomText _cap;

        [SerializeField]
        protected GameObject _lockFeedbackPrefab;
        [SerializeField]
        protected GameObject _lockFeedbackParent;

        protected AbilityWidget _abilityWidget;

        public void Init(string unlockLevel)
        {
            _abilityWidget = GameObject.Instantiate(_abilityPrefab).GetComponent<AbilityWidget>();
            RectTransform abilityTransform = _abilityWidget.transform as RectTransform;
            abilityTransform.SetParent(_abilityRoot);
            // As the first sibling, the icon is drawn under the later children of _abilityRoot;
            // the zero offsets stretch it to its anchors.
            abilityTransform.SetAsFirstSibling();
            abilityTransform.localScale = Vector3.one;
            abilityTransform.offsetMin = Vector2.zero;
            abilityTransform.offsetMax = Vector2.zero;

            GameObject lockFeedback = GameObject.Instantiate(_lockFeedbackPrefab);
            lockFeedback.transform.SetParent(_lockFeedbackParent.transform);
            lockFeedback.transform.localScale = Vector3.one;
            ((RectTransform)lockFeedback.transform).offsetMin = Vector3.zero;
            ((RectTransform)lockFeedback.transform).offsetMax = Vector3.zero;

            // LockWidget dims the first two Images found in GetComponentsInChildren order, with
            // the root's own Image first if it has one. The ability prefab must therefore contain
            // at least two Images.
            Image[] roots = _abilityWidget.GetComponentsInChildren<Image>();
            _lockWidget.graphicToDisable.Add(roots[0]);
            _lockWidget.graphicToDisable.Add(roots[1]);
            // The overlay is handed to LockWidget to show when locked, rather than being toggled
            // here.
            _lockWidget.objectToShow.Add(lockFeedback);

            if (_cap != null)
            {
                _cap.text = unlockLevel;
            }
        }


        public void SetAbilityData(bool isSoldierLocked, string name, bool isAbilityUnlocked, Sprite icon, string description, Color abilityColor)
        {
            _name.text = name;
            _abilityWidget.SetAbilityIcon(icon, abilityColor);

            _description.text = description;

            // Each refresh puts the description's parent back at its local origin, so a position
            // left from earlier data does not carry over.
            _description.transform.parent.localPosition = Vector3.zero;

            if (_cap != null)
            {
                // The unlock level shows only while the ability is still locked.
                _cap.gameObject.SetActive(!isAbilityUnlocked);
            }

            // The lock look follows the soldier's lock state, not isAbilityUnlocked, which only
            // drives the cap text.
            _lockWidget.SetLockFeedback(isSoldierLocked);
        }

        public void Hide(bool hide)
        {
            gameObject.SetActive(!hide);
        }
    }
}
