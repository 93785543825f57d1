/*
 * Swaps the scene's cover objects for asset-based ones when a battle enters arena setup, then
 * signals the battle model that covers are ready. Initialize fetches the models and the template
 * service. InitializationComplete subscribes to battle state changes and runs the handler once
 * with the current state, so a battle already in setup is handled too.
 */
using Signal;
using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.UnityComponent;
using Valmetec.Model;
using Valmetec.View;
using System.Collections.Generic;
using UnityEngine;
using RenleTia;

namespace CyneTor.View
{
    public class CoverSpawnerView : AbstractView
    {
        /// <summary>
        /// Cover instances assigned in the Inspector; the same list is handed to the template
        /// service and exposed through covers.
        /// </summary>
        [SerializeField]
        private List<CoverMonoBehaviour> _covers = new List<CoverMonoBehaviour>();

        private ArenaModel _arenaModel;

        private string _currentArenaName = string.Empty;

        private BattleModel _battleModel;

        private BattleTemplateService _battleTemplateService;

        public List<CoverMonoBehaviour> covers
        {
            get
            {
                return _covers;
            }
        }

        public CoverSpawnerView()
        {

        }


        public override void Initialize()
        {
            _arenaModel = WaitModel<ArenaModel>();
            _battleTemplateService = GetService<BattleTemplateService>(this);
            _battleModel = GetModel<BattleModel>(this);
        }


        public override void InitializationComplete()
        {
            _battleModel.battleStateChanged.Bind(OnBattleStateChanged);
            OnBattleStateChanged(_battleModel.battleState);
        }


        private void OnBattleStateChanged(BattleStateEnum state)
        {
            // Acts only in ARENA_SETUP, and only when the current arena's scene name differs from
            // _currentArenaName.
            if(state == BattleStateEnum.ARENA_SETUP && _currentArenaName != _arenaModel.currentArena.scene)
            {
                _battleTemplateService.ReplaceCoversByAssets(_covers);
                _battleModel.coversReady.Execute();
            }
        }


        private void OnDestroy()
        {
            // These checks let the view skip the unbind when it is destroyed before initialization
            // or before binding.
            if(_battleModel != null && _battleModel.battleStateChanged.HasCallback(OnBattleStateChanged))
            {
                _battleModel.battleStateChanged.Unbind(OnBattleStateChanged);
            }
        }


    }
}
