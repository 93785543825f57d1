/*
 * Pulls the objective model from the server and, on success, raises objectiveInfoUpdated with true
 * so listeners refresh.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Network;

    public class GetObjectiveInfoController : NetworkAbstractController
    {
        private ObjectiveModel _objectiveModel;

        public GetObjectiveInfoController() : base()
        {
        }

        public override void CreationComplete()
        {
            base.CreationComplete();
            _objectiveModel = GetModel<ObjectiveModel>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            PullModel(_objectiveModel);
        }

        /// <summary>
        /// Failure goes to the empty base handler, so no update is raised when the pull fails.
        /// </summary>
        public override void NetworkActivitySuccess()
        {
            _objectiveModel.objectiveInfoUpdated.Execute(true);
        }
    }
}
