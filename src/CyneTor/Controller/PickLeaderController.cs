/*
 * Sets the leader soldier for the game mode named in the event, then raises
 * selectedLeaderIdChanged with that mode and soldier id.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Controller;
    using Event;
    using Type;

    public class PickLeaderController : AbstractController
    {
        private PlayerModel _playerModel;

        public PickLeaderController() : base()
        {
        }

        public override void CreationComplete()
        {
            _playerModel = GetModel<PlayerModel>();
        }

        public override void Execute()
        {
            PickLeaderEvent pickLeaderEvent = GetEvent<PickLeaderEvent>();
            PlayerTactic playerTactic = _playerModel.gameModeToPlayerTactic[pickLeaderEvent.gameModeEnum];
            playerTactic.leaderSoldierId = pickLeaderEvent.leaderSoldierId;
            // The change is raised after the leader id is written, so listeners read the new
            // value.
            _playerModel.selectedLeaderIdChanged.Execute(pickLeaderEvent.gameModeEnum, playerTactic.leaderSoldierId);
        }

        public override void Reset()
        {
        }
    }
}
