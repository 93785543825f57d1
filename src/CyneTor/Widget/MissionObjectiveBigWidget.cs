/*
 * Extends the base objective display so that each objective also colours a text label, sun yellow
 * when complete and normal tile colour otherwise, in both the instant and the animated path.
 */
using CyneTor.Helper;
using CyneTor.Tool;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Widget;

namespace CyneTor.Widget
{
    public class MissionObjectiveBigWidget : MissionObjectiveWidget
    {
        [SerializeField]
        private CustomText[] _objectiveNames;

        protected override void SetCompletionFeedback(int objectiveNumber, bool isComplete)
        {
            base.SetCompletionFeedback(objectiveNumber, isComplete);
            // _objectiveNames uses the same objective numbers (0 to 2) as the icons, so it needs
            // at least three entries.
            _objectiveNames[objectiveNumber].color = isComplete ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.TILE_NORMAL;
        }

        protected override void PlayObjectiveAnimation(int objectiveNumber, bool isComplete, ref int nbDelay)
        {
            base.PlayObjectiveAnimation(objectiveNumber, isComplete, ref nbDelay);

            // The label colour changes at once, even when the icon's unlock animation is delayed.
            _objectiveNames[objectiveNumber].color = isComplete ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.TILE_NORMAL;
        }

        public void SetTimeObjective(string timeObjective)
        {
            // Writes the third objective's label, replacing its text with the given time.
            _objectiveNames[2].text = timeObjective;
        }
    }
}
