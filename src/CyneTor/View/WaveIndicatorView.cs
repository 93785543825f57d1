/*
 * Shows "current/total" wave numbers whenever the battle enters the running state. It reads the
 * zero-based wave index and the wave count from BattleModel.
 */
using RenleTia;
using Valmetec.View;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Model;
using CyneTor.Enum;
using ZalroZa;
using ValmetecHistory.Model;
using ValmetecHistory.Event;

namespace CyneTor.View
{
    public class WaveIndicatorView : AbstractView
    {
        [SerializeField]
        private Text _waveText;

        private BattleModel _battleModel;

        private readonly string SEPARATOR = "/";

        public WaveIndicatorView()
        {
        }

        public override void Initialize()
        {
            _battleModel = WaitModel<BattleModel>();
        }

        public override void InitializationComplete()
        {
            // No first call is made here, so the text stays unset until the next battle state
            // change.
            _battleModel.battleStateChanged.Bind(BattleStateChangedHandler);
        }

        private void BattleStateChangedHandler(BattleStateEnum battleStatEnum)
        {
            // For example, waveIndex 2 and waveCount 10 give "03/10". D2 pads to at least two
            // digits, so 100 shows as "100".
            if (battleStatEnum == BattleStateEnum.BATTLE_RUNNING)
            {
                // Index starting at 0.
                _waveText.text = (_battleModel.waveIndex + 1).ToString("D2") + SEPARATOR + _battleModel.waveCount.ToString("D2");
            }
        }
    }
}
