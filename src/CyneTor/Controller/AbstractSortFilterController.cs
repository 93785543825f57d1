/*
 * Shared base for sort and filter controllers: it fetches the player and soldiers models in
 * CreationComplete for subclasses and declares no Execute of its own.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Enum;
using CyneTor.Model;
using Valmetec.View;
using CyneTor.Event;

namespace CyneTor.Controller {
    public abstract class AbstractSortFilterController : AbstractController {
        protected PlayerModel _playerModel;
        protected SoldiersModel _soldiersModel;

        protected AbstractSortFilterController() {
        }

        public override void CreationComplete() {
            _playerModel = GetModel<PlayerModel>();
            _soldiersModel = GetModel<SoldiersModel>();
        }

        public override void Reset() {

        }
    }
}
