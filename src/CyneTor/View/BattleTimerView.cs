/*
 * Shows two countdowns during a running battle: one for the mission objective and a warning for
 * the end of the battle. On BATTLE_RUNNING it draws both once and then redraws them on every tick
 * of the battle timer. Each time it picks the mission's timeOut and objectiveTimeOut from the
 * campaign or the event model, depending on the selected mode.
 */
namespace CyneTor.View
{
    using Fentanor.AI.Core.Msa;
    using ValmetecLang.Model;
    using CyneTor.Enum;
    using CyneTor.Helper;
    using CyneTor.Model;
    using CyneTor.Tool;
    using Valmetec.View;
    using UnityEngine;

    public class BattleTimerView : AbstractView
    {
        [SerializeField]
        private CustomText _objectiveTimer;

        [SerializeField]
        private CustomText _endBattleTimer;

        [SerializeField]
        private GameObject _objectiveTimerParent;

        [SerializeField]
        private GameObject _endBattleTimerParent;

        /// <summary>
        /// Seconds before the mission timeout at which the end-of-battle countdown appears.
        /// </summary>
        private const float WARNING_TIME_BEFORE_BATTLE_END = 30f;

        private BattleModel _battleModel;
        private PlayerModel _playerModel;
        private CampaignModel _campaignModel;
        private EventModel _eventModel;

        public BattleTimerView()
        {
        }

        public override void Initialize()
        {
            _battleModel = WaitModel<BattleModel>();
            _playerModel = WaitModel<PlayerModel>();
            _campaignModel = WaitModel<CampaignModel>();
            _eventModel = WaitModel<EventModel>();

            WaitModel<LangModel>();
        }
        public override void InitializationComplete()
        {
            _battleModel.battleStateChanged.Bind(BattleStateChangedHandler);
        }

        private void BattleStateChangedHandler(BattleStateEnum battleState)
        {
            if(battleState == BattleStateEnum.BATTLE_RUNNING)
            {
                // Drawn once right away so the labels are correct before the first tick arrives.
                OnBattleTimerTick(_battleModel.timer);
                _battleModel.timer.ticked.Bind(OnBattleTimerTick);
            }
        }

        private void OnBattleTimerTick(Timer battleTimer)
        {
            float totalMissionTime = 0f;
            float totalObjectiveTime = 0f;

            // Campaign and tutorial read the campaign mission; every other mode reads the event
            // mission.
            if(_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN || _playerModel.selectedGameModeEnum == GameModeEnum.TUTORIAL)
            {
                totalMissionTime = _campaignModel.currentMissionConfig.timeOut;
                totalObjectiveTime = _campaignModel.currentMissionConfig.objectiveTimeOut;
            }
            else
            {
                totalMissionTime = _eventModel.currentMissionConfig.timeOut;
                totalObjectiveTime = _eventModel.currentMissionConfig.objectiveTimeOut;
            }

            // With a timeOut of 300, the warning stays hidden up to 270 seconds elapsed. At 280
            // elapsed it shows 20 seconds left.
            if(battleTimer.totalTime <= totalMissionTime - WARNING_TIME_BEFORE_BATTLE_END)
            {
                _endBattleTimerParent.SetActive(false);
            }
            else
            {
                _endBattleTimerParent.SetActive(true);

                // The cast drops the fraction, so 19.6 seconds left is shown as 19.
                _endBattleTimer.text = StringFormatHelper.SecondToTimeTimerFormat((int)(totalMissionTime - battleTimer.totalTime));
            }

            // With an objectiveTimeOut of 120, 100 seconds elapsed shows 20 left. Once past 120
            // the objective timer is hidden.
            if(battleTimer.totalTime <= totalObjectiveTime)
            {
                _objectiveTimerParent.SetActive(true);
                _objectiveTimer.text = StringFormatHelper.SecondToTimeTimerFormat((int)(totalObjectiveTime - battleTimer.totalTime));
            }
            else
            {
                _objectiveTimerParent.SetActive(false);
            }
        }

    }
}
