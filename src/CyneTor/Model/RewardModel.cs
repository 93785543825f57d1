/*
 * Plain holder of item-id-to-quantity dictionaries for battle, player, running player total,
 * campaign and store gains. It has no logic of its own, and Destroy and Reset leave every
 * dictionary unchanged.
 */
using System.Collections.Generic;
using Valmetec.Model;
using Signal;

namespace CyneTor.Model
{
	public class RewardModel: IModel {
		public Dictionary<uint, int> battleRewards = new Dictionary<uint, int>();
		public Dictionary<uint, int> playerRewards = new Dictionary<uint, int>();
        public Dictionary<uint, int> playerRewardsTotal = new Dictionary<uint, int>();
        public Dictionary<uint, int> campaignRewards = new Dictionary<uint, int>();
        public Dictionary<uint, int> storeGains = new Dictionary<uint, int>();

		public void Destroy() {
		}

		public void Reset() {
		}
	}
}
