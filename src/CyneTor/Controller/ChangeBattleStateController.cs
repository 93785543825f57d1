/*
 * Switches the battle model to the state carried by a BattleStateEvent, calling the state's Start
 * before handing it to the model.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller {
    public class ChangeBattleStateController : AbstractController {

        private BattleModel _battleModel;	

        public ChangeBattleStateController() {

        }

        public override void CreationComplete() {
            _battleModel = GetModel<BattleModel>();
        }

        public override void Reset() {

        }

        public override void Execute() {
            var evt = GetEvent<BattleStateEvent>();
            evt.state.Start();
            _battleModel.ChangeBattleState(evt.state);
        }
    }
}
