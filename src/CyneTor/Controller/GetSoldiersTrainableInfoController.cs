/*
 * Asks the server which of the player's unlocked soldiers can currently train. Execute clears the
 * previous result and sends the soldier ids joined with "|". On success the returned
 * id-to-trainable map is stored on the player model and trainableInfoUpdated fires.
 */
using Valmetec.Controller;
using RenleTia;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class GetSoldiersTrainableInfoController : NetworkAbstractController
	{
		PlayerModel _playerModel;
		NetworkSoldiersTrainableResponseModel _networkSoldiersTrainableModel;

		public GetSoldiersTrainableInfoController() : base()
		{
		}

		public override void CreationComplete()
		{
			base.CreationComplete();
			_networkSoldiersTrainableModel = new NetworkSoldiersTrainableResponseModel();
			_playerModel = this.GetModel<PlayerModel>();
		}

		public override void Execute()
		{
			// Stays null until the response arrives, so readers during the request find no data
			// rather than the previous answer.
			_playerModel.soldierIdToTrainable = null;


			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < _playerModel.unlockedSoldiers.Count; i++)
			{
				// The separator goes only between ids: soldiers 3, 7 and 9 give "3|7|9", and no
				// unlocked soldiers give an empty string.
				if (i != 0)
				{
					stringBuilder.Append("|");
				}

				stringBuilder.Append(_playerModel.unlockedSoldiers[i].soldierId);
			}
			_networkSoldiersTrainableModel.soldierReference = stringBuilder.ToString();

			PullModel(_networkSoldiersTrainableModel, null, true);
		}

		public override void NetworkActivitySuccess()
		{
			_playerModel.soldierIdToTrainable = _networkSoldiersTrainableModel.idToTrainable;
			_playerModel.trainableInfoUpdated.Execute();
		}
	}
}
