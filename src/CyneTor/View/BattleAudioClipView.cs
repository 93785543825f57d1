/*
 * Plays the win or loss music when a battle ends, and silences the AR, LMG and SMG sources while
 * an order shows its splash. Binding happens in stages. Battle state is watched from
 * InitializationComplete. Each START_WAVE binds the state-change signals of orders 0 and 1. A
 * SPLASH state mutes the three sources and binds the pause signal. The first unpause then restores
 * the sound and removes that pause binding again.
 */
namespace CyneTor.View
{
    using Valmetec.View;
    using CyneTor.Enum;
    using CyneTor.Model;
    using CyneTor.Service;
    using CyneTor.Type;
    using UnityEngine;

    public class BattleAudioClipView : AbstractView
    {
        public AudioClip battleWin;

        public AudioClip battleLoose;

        private          BattleModel    _battleModel;
        private          OrdersModel    _ordersModel;
        private          MusicService   _musicService;
        
	    public BattleAudioClipView()
		{
		}

        public override void Initialize()
        {
            _battleModel = GetModel<BattleModel>();
            _musicService = GetService<MusicService>();
            _ordersModel = WaitModel<OrdersModel>();
        }

        public override void InitializationComplete()
        {
            _battleModel.battleStateChanged.Bind(BattleStateChanged);
           
        }

        private void OrderStateChangedHandler(OrderConfig config, OrderStateEnum orderStateEnum)
        {
            if (orderStateEnum == OrderStateEnum.SPLASH)
            {
                _musicService.MuteSource(AudioSourceKeyEnum.AR, true);
                _musicService.MuteSource(AudioSourceKeyEnum.LMG, true);
                _musicService.MuteSource(AudioSourceKeyEnum.SMG, true);
            
                // The pause signal is bound only after a splash, so only the unpause that follows
                // a splash restores the three sources.
                _battleModel.paused.Bind(BattlePauseHandler);
            }
        }

        private void GameOver(bool isWin)
        {
            // The outcome is read from the model's battleWon flag, not from the isWin argument.
            if(_battleModel.battleWon)
            {
                _musicService.PlayLongSound(battleWin);
            }else
            {
                _musicService.PlayLongSound(battleLoose);
            }
        }

        private void BattlePauseHandler(bool pause)
        {
            if (!pause)
            {
                _musicService.MuteSource(AudioSourceKeyEnum.AR, false);
                _musicService.MuteSource(AudioSourceKeyEnum.LMG, false);
                _musicService.MuteSource(AudioSourceKeyEnum.SMG, false);

                // Unbound after use so later pause toggles don't touch the mute state until
                // another splash binds it again.
                _battleModel.paused.Unbind(BattlePauseHandler);
            }
        }
        
        private void BattleStateChanged(BattleStateEnum battleStateEnum)
        {
            if (battleStateEnum == BattleStateEnum.START_WAVE)
            {
                // START_WAVE arrives once per wave, so without this check the handler would be
                // bound again each wave and would run several times per order change.
                if (!_ordersModel.GetOrderStateChange(0).HasCallback(OrderStateChangedHandler))
                {
                    _ordersModel.GetOrderStateChange(0).Bind(OrderStateChangedHandler);
                }
                    
                if (!_ordersModel.GetOrderStateChange(1).HasCallback(OrderStateChangedHandler))
                {
                    _ordersModel.GetOrderStateChange(1).Bind(OrderStateChangedHandler);
                }
            }else if (battleStateEnum == BattleStateEnum.BATTLE_END)
            {
                GameOver(_battleModel.battleWon);
            }
        }
    }
}
