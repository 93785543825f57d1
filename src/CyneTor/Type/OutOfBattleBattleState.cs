/*
 * Entry state of the battle flow. It waits until three conditions hold: the application is in its
 * battle state, the battle scene is loaded and an environment exists. Once they do, it completes
 * toward ARENA_SETUP after a 0.5 second delay. Each condition is a bit in a completion mask: Start
 * records those already true, and the signal handlers add the rest through Evaluate. Only Evaluate
 * compares the mask with COMPLETED, so completion is always triggered from a handler call.
 */
using RenleTia;
using Valmetec.Type;

using ValmetecHistory.Model;

using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using Fentanor.AI.Core.Msa;
using CyneTor.Type.Enum;
using Timer = Valmetec.Type.Timer;

namespace CyneTor.Type
{
    public class OutOfBattleBattleState : AbstractBattleState
    {
        private const byte APPLICATION_STATE_BATTLE = 1;
        private const byte BATTLE_SCENE_LOADED = 1 << 1;
        private const byte ENVIRONMENT_LOADED = 1 << 2;

        /// <summary>
        /// All three flags combined: 1 | 2 | 4 = 7.
        /// </summary>
        private const byte COMPLETED = 7;

        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private SceneModel _sceneModel;
        private byte _completion = 0;

        private Timer _timer;

        public OutOfBattleBattleState()
        {
        }

        public override BattleStateEnum id
        {
            get { return BattleStateEnum.OUT_OF_BATTLE; }
        }

        /// <summary>
        /// In case the application state changed before the binding
        /// </summary>
        public override void Start()
        {
            // base.Start runs Bind on the first start, and Bind fetches the models read below.
            base.Start();
            if (_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.BATTLE)
            {
                _completion |= APPLICATION_STATE_BATTLE;
            }

            if (_sceneModel.GetSceneLoadStatus(SceneNameEnum.BATTLE))
            {
                _completion |= BATTLE_SCENE_LOADED;
            }

            // Only environment 0 is checked here.
            if (EnvironmentManager.instance.GetEnvironment(0) != null)
            {
                _completion |= ENVIRONMENT_LOADED;
            }
        }

        protected override void Bind()
        {
            base.Bind();

            _applicationStateHistoryModel = this.GetModel<ApplicationStateHistoryModel>();
            _applicationStateHistoryModel.applicationStateChanged.Bind(OnApplicationStateChange);

            _sceneModel = this.GetModel<SceneModel>();
            _sceneModel.sceneStatusChanged.Bind(OnSceneStatusChanged);

            EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);

            // A new timer is made on each Bind, so a restarted state does not reuse the one
            // disposed in CompletionDelayOver.
            _timer = new Timer(0.5f, false);
        }

        protected override void Unbind()
        {
            base.Unbind();

            _applicationStateHistoryModel.applicationStateChanged.Unbind(OnApplicationStateChange);
            _sceneModel.sceneStatusChanged.Unbind(OnSceneStatusChanged);
            EnvironmentManager.instance.environmentAdded.Unbind(OnEnvironmentAdded);
        }

        private void OnApplicationStateChange(int value)
        {
            if (value == (int)ApplicationStateEnum.BATTLE)
            {
                Evaluate(APPLICATION_STATE_BATTLE);
            }
        }

        private void OnSceneStatusChanged(SceneNameEnum scene, bool status)
        {
            // Only the battle scene finishing its load counts; unloads and other scenes are
            // ignored.
            if (scene == SceneNameEnum.BATTLE && status)
            {
                Evaluate(BATTLE_SCENE_LOADED);
            }
        }

        private void OnEnvironmentAdded(int obj)
        {
            // Any added environment sets the flag, whatever its id.
            Evaluate(ENVIRONMENT_LOADED);
        }

        private void Evaluate(byte valueAdded)
        {
            _completion |= valueAdded;
            if (_completion == COMPLETED)
            {
                // Cleared first, so events during the delay cannot start the timer again until all
                // three bits are set anew.
                _completion = 0;

                _timer.stopped.Bind(CompletionDelayOver);
                _timer.Start();
            }
        }

        private void CompletionDelayOver(Timer obj)
        {
            _timer.Dispose();

            Complete(BattleStateEnum.ARENA_SETUP);
        }
    }
}
