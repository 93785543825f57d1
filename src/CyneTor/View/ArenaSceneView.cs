/*
 * Shows its root object only while a battle is under way in the arena whose scene is the one this
 * view lives in. Models are awaited in Initialize, and the battle state subscription is made in
 * InitializationComplete and applied once immediately. OnDestroy removes the subscription if it
 * was made.
 */
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.View
{
    using SF = CyneTor;
    using UC = CyneTor.UnityComponent;

	public class ArenaSceneView : AbstractView
    {
        [SerializeField]
        private GameObject _root;
        private ArenaModel _arenaModel;
        private BattleModel _battleModel;

        public ArenaSceneView() {}

        public override void Initialize()
        {
            _arenaModel = WaitModel<ArenaModel>();
            _battleModel = WaitModel<BattleModel>();
        }

        public override void InitializationComplete()
        {
            _battleModel.battleStateChanged.Bind(OnBattleStateChanged);
            OnBattleStateChanged(_battleModel.battleState);
        }

        private void OnDestroy()
        {
            if (_battleModel != null)
            {
                if (_battleModel.battleStateChanged.HasCallback(OnBattleStateChanged))
                {
                    _battleModel.battleStateChanged.Unbind(OnBattleStateChanged);
                }
            }
        }

        private void OnBattleStateChanged(BattleStateEnum state)
        {
            // Both conditions must hold: a state other than NONE, and a scene name equal to the
            // current arena's scene.
            _root.SetActive(state != BattleStateEnum.NONE && _arenaModel.currentArena.scene == gameObject.scene.name);
        }
    }
}
