/*
 * Groups the player, asset bundle and event models as synchronised properties of a model
 * registered under the name "connection".
 */
using ZalroZa;
using Valmetec.Model;
using Valmetec.Network;
using CyneTor.Enum;

namespace CyneTor.Model
{
	[SyncModel(name = "connection")]
	public class ConnectionModel : AbstractStateModel
	{
		[SyncProperty]
		public PlayerModel player {  get; set; }

		[SyncProperty]
		public AssetBundleModel assetBundle {  get; set; }

		[SyncProperty]
		public EventModel events {  get; set; }
	}
}
