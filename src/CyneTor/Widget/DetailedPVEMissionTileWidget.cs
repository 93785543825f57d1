/*
 * Detailed PvE mission panel that adds a clear button, a title scale tween and a mission objective
 * widget to the base detailed tile.
 */
using UnityEngine;
using CyneTor.Tool;
using CyneTor.Type;

namespace CyneTor.Widget
{
    public class DetailedPVEMissionTileWidget : AbstractDetailedMissionTileWidget
    {
        /// <summary>
        /// The values are taken from button state enums so they can be cast between the two. CLEAR
        /// comes from BasicPriceButtonEnum and the others come from SF_AbstractStateButton states.
        /// </summary>
        public enum DetailedPVETileStateEnum
        {
            FIGHT_OK = (int)SF_AbstractStateButton.StateEnum.HighlightCTA,
            FIGHT_NOT_OK = (int)SF_AbstractStateButton.StateEnum.Locked,
            CLEAR = (int)BasicPriceButtonEnum.BASIC,
            CLEAR_LOCKED = (int)SF_AbstractStateButton.StateEnum.Disabled
        }

        public SF_TitlePriceButton clearButton;
        public TweenScale titletweenScale;
        [SerializeField] private MissionObjectiveBigWidget _missionObjectiveWidget;
        public MissionObjectiveBigWidget missionObjectiveWidget { get { return _missionObjectiveWidget; } }

        /// <summary>
        /// Passes everything to the base unchanged.
        /// </summary>
        public override void SetDetailedTile(string missionName, string arenaName, int recommandedPower, Color backgroundcolor, Color enemiesBackGroundColor, params object[] args)
        {
            base.SetDetailedTile(missionName, arenaName, recommandedPower, backgroundcolor, enemiesBackGroundColor, args);
        }
    }
}
