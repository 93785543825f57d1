/*
 * Shows three objective icons and marks the completed ones, either instantly or through a chained
 * unlock animation, then signals when that animation ends. Init builds one icon per sprite in its
 * matching slot and subscribes to the widget's sequence. SetObjective then decodes a bitmask and
 * routes each objective through virtual hooks that subclasses extend. Init must run before
 * SetObjective.
 */
using CyneTor.Helper;
using CyneTor.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class MissionObjectiveWidget : MonoBehaviour
    {
        [SerializeField]
        protected MissionObjectiveIconWidget _objectiveIconPrefab;
        [SerializeField]
        protected Sprite[] _objectiveIcons;
        [SerializeField]
        protected RectTransform[] _objectiveParents;

        protected MissionObjectiveIconWidget[] _objectivesIconWidgets;

        protected UIAnimationSequence _animationSequence;

        //Signal
        private Signal.Signal _onMissionObjectivesAnimationEnded = new Signal.Signal();

        public Signal.Signal onMissionObjectivesAnimationEnded
        {
            get { return _onMissionObjectivesAnimationEnded; }
        }
        public virtual void Init()
        {
            // _objectiveParents needs an entry for each sprite, and SetObjective reads indices 0
            // to 2, so at least three sprites are required.
            _objectivesIconWidgets = new MissionObjectiveIconWidget[_objectiveIcons.Length];
            for (int i = 0; i < _objectivesIconWidgets.Length; ++i)
            {
                _objectivesIconWidgets[i] = Instantiate(_objectiveIconPrefab).GetComponent<MissionObjectiveIconWidget>();
                _objectivesIconWidgets[i].Init(_objectiveIcons[i]);

                _objectivesIconWidgets[i].transform.SetParent(_objectiveParents[i]);
                // Moved to first sibling so that it draws behind the slot's other children.
                _objectivesIconWidgets[i].transform.SetAsFirstSibling();
                _objectivesIconWidgets[i].transform.localScale = new Vector3(1, 1, 1);
                // Zero offsets stretch the icon exactly to its anchors inside the slot.
                _objectivesIconWidgets[i].transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                _objectivesIconWidgets[i].transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            }

            _animationSequence = this.GetComponent<UIAnimationSequence>();
            // Each Init call builds a new icon set and adds another listener.
            _animationSequence.onFinishedForward.AddListener(MissionObjectivesAnimationEndedHandler);
        }

        /// <summary>
        /// Bits 1, 2 and 4 mark objectives 0, 1 and 2 as complete: 5 (binary 101) completes
        /// objectives 0 and 2 but not 1.
        /// </summary>
        public void SetObjective(int objectifCount, bool setWithAnimation = false)
        {
            if (!setWithAnimation)
            {
                SetCompletionFeedback(0, (objectifCount & 1) > 0);
                SetCompletionFeedback(1, (objectifCount & 2) > 0);
                SetCompletionFeedback(2, (objectifCount & 4) > 0);
            }
            else
            {
                // Cleared so that icons queued by an earlier call are not replayed.
                _animationSequence.clips.Clear();
                // Counts completed objectives so far; each completed icon's delay is one step
                // after the previous one.
                int nbDelay = 0;
                PlayObjectiveAnimation(0, (objectifCount & 1) > 0 , ref nbDelay);
                PlayObjectiveAnimation(1, (objectifCount & 2) > 0, ref nbDelay);
                PlayObjectiveAnimation(2, (objectifCount & 4) > 0, ref nbDelay);

                _animationSequence.ResetEndOfSequence();
                _animationSequence.PlayForward(false);
            }
        }
        
        protected virtual void SetCompletionFeedback(int objectiveNumber, bool isComplete)
        {
            _objectivesIconWidgets[objectiveNumber].SetColor(isComplete ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.TILE_NORMAL);
        }

        /// <summary>
        /// Only completed icons join the sequence, and their colour comes from the tween.
        /// Incomplete icons get normal colour and unit scale at once. With mask 6, objective 0 is
        /// set immediately, objective 1 animates at delay 0 and objective 2 at delay 1.
        /// </summary>
        protected virtual void PlayObjectiveAnimation(int objectiveNumber, bool isComplete, ref int nbDelay)
        {
            if (isComplete)
            {
                _objectivesIconWidgets[objectiveNumber].SetDelay(nbDelay);
                nbDelay += 1;

                _animationSequence.clips.Add(_objectivesIconWidgets[objectiveNumber].unlockSequence);
            }
            else
            {
                SetCompletionFeedback(objectiveNumber, isComplete);
                _objectivesIconWidgets[objectiveNumber].transform.localScale = new Vector3(1,1,1);
            }
        }

        #region EVENT_HANDLER
        /// <summary>
        /// Event Handler for the OnComplete
        /// </summary>
        private void MissionObjectivesAnimationEndedHandler()
        {
            _onMissionObjectivesAnimationEnded.Execute();
        }
        #endregion
    }
}
