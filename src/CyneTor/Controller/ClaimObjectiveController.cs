/*
 * Sends a collect request for an objective and, once the server answers, applies the loot and
 * marks the objective as collected.
 */
namespace CyneTor.Controller
{
    using Helper;
    using Event;
    using Model;
    using Valmetec.Network;
    using Type;

    public class ClaimObjectiveController : NetworkAbstractLootController
    {
        private ObjectiveModel _objectiveModel;
        private uint _objectiveId;

        public ClaimObjectiveController() : base()
        {
        }

        public override void CreationComplete()
        {
            base.CreationComplete();
            _objectiveModel = GetModel<ObjectiveModel>();
        }

        public override void Execute()
        {
            // The id is kept in a field because the success callback runs later and needs it to
            // find the objective.
            _objectiveId = GetEvent<ObjectiveClaimEvent>().objectiveId;
            _params["reference"] = _objectiveId;
            Activity activity = new Activity("completion.collect", _params, _networkCommonReponseModel);
            PushActivity(activity);
        }

        public override void NetworkActivitySuccess()
        {
            // Base handling runs first, so loot, experience and level changes are applied before
            // the objective is flagged.
            base.NetworkActivitySuccess();

            // The objective id must already be in idToObjectiveResponse, because the lookup uses
            // the indexer.
            _objectiveModel.idToObjectiveResponse[_objectiveId].isCollected = true;
            _playerModel.dailyObjectiveClaimed.Execute(_objectiveId);
            _objectiveModel.objectiveInfoUpdated.Execute(true);
        }
    }
}
