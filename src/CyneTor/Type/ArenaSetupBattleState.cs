/*
 * Waits for four independent conditions before moving on to soldier setup: both required scenes
 * loaded, the arena entered, supervisors instantiated and covers ready. Each model signal handler
 * sets one bit in a completion mask and calls Evaluate, so the signals may arrive in any order.
 * When all four bits are set, the mask is cleared and the state completes toward SOLDIER_SETUP,
 * which also unbinds the handlers.
 */
using RenleTia;

using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Type
{
    public class ArenaSetupBattleState : AbstractBattleState
    {
        private const byte SCENES_LOADED = 1;
        private const byte ARENA_LOADED = 2;
        private const byte SUPERVISORS_LOADED = 4;
        private const byte COVERS_LOADED = 8;

        /// <summary>
        /// All four flags combined: 1 | 2 | 4 | 8 = 15.
        /// </summary>
        private const byte STATE_COMPLETED = 15;

        private ArenaModel _arenaModel;
        private BattleModel _battleModel;
        private SceneModel _sceneModel;

        /// <summary>
        /// Bit mask of the flags above; it reaches STATE_COMPLETED only after every handler has
        /// fired at least once.
        /// </summary>
        private byte _completion;

        public ArenaSetupBattleState()
        {
        }

        public override BattleStateEnum id
        {
            get { return BattleStateEnum.ARENA_SETUP; }
        }

        #region Binding and unbinding handling

        protected override void Bind()
        {
            base.Bind();

            _arenaModel = this.GetModel<ArenaModel>();
            _battleModel = this.GetModel<BattleModel>();
            _sceneModel = this.GetModel<SceneModel>();

            _arenaModel.currentArenaEntered.Bind(OnArenaEntered);
            _battleModel.supervisorsInstantiated.Bind(OnSupervisorsInstantiated);
            _battleModel.coversReady.Bind(OnCoversInstantiated);
            _sceneModel.sceneStatusChanged.Bind(OnSceneLoadStatusChanged);
        }

        protected override void Unbind()
        {
            base.Unbind();

            _arenaModel.currentArenaEntered.Unbind(OnArenaEntered);
            _sceneModel.sceneStatusChanged.Unbind(OnSceneLoadStatusChanged);
            _battleModel.supervisorsInstantiated.Unbind(OnSupervisorsInstantiated);
            _battleModel.coversReady.Unbind(OnCoversInstantiated);
        }

        private void OnArenaEntered(ArenaConfig config)
        {
            _completion |= ARENA_LOADED;
            Evaluate();
        }

        private void OnSupervisorsInstantiated()
        {
            _completion |= SUPERVISORS_LOADED;
            Evaluate();
        }

        private void OnCoversInstantiated()
        {
            _completion |= COVERS_LOADED;
            Evaluate();
        }

        private void OnSceneLoadStatusChanged(SceneNameEnum scene, bool status)
        {
            // Status changes for any other scene are ignored.
            if (scene != _sceneModel.currentBattleSceneEnum && scene != _sceneModel.lastTemplateSceneEnum)
                return;

            // The bit is set only once both the battle scene and the last template scene report
            // loaded, whichever finished last.
            if (_sceneModel.GetSceneLoadStatus(_sceneModel.currentBattleSceneEnum) &&
                _sceneModel.GetSceneLoadStatus(_sceneModel.lastTemplateSceneEnum))
            {
                _completion |= SCENES_LOADED;
                Evaluate();
            }
        }

        #endregion

        protected void Evaluate()
        {
            if (_completion != STATE_COMPLETED)
                return;

            // Reset before completing so a later run of this state starts from an empty mask.
            _completion = 0;
            Complete(BattleStateEnum.SOLDIER_SETUP);
        }
    }
}
