/*
 * Turns a loot response into reward lists and player gains. It clears the battle and player reward
 * lists and copies the battle loot, adding any experience loot to the current XP. If the level-up
 * block reports a higher level, it uses that block. Finally it applies both reward lists, the XP
 * and the level to the player.
 */
using System.Collections.Generic;
namespace CyneTor.Controller
{
    using Helper;
    using Model;
    using Valmetec.Controller;
    using Valmetec.Model;
    using Valmetec.Network;

    public abstract class NetworkAbstractLootController : NetworkAbstractCommonController
    {
        protected RewardModel _rewardModel;

        protected NetworkAbstractLootController() : base() { }


        public override void CreationComplete()
        {
            base.CreationComplete();
			_rewardModel = GetModel<RewardModel>();
        }
        public override void InitializeResponseModel()
        {
            // This replaces the common response so the cast in NetworkActivitySuccess holds.
            _networkCommonReponseModel = new NetworkLootResponseModel();
        }

        public override void NetworkActivitySuccess()
        {
            base.NetworkActivitySuccess();

            NetworkLootResponseModel lootResponseModel = (NetworkLootResponseModel)_networkCommonReponseModel;
            int tempXP = _playerModel.playerXp;
            int tempLevel = _playerModel.playerLevel;
            bool hasLeveledUp = false;

            _rewardModel.battleRewards.Clear();
            _rewardModel.playerRewards.Clear();
            // Battle loot
            foreach (System.Collections.Generic.KeyValuePair<uint, int> kvp in lootResponseModel.loots)
            {
                _rewardModel.battleRewards[kvp.Key] = kvp.Value;
                // For example, playerXp 100 with an experience loot of 40 gives tempXP 140 if no
                // level-up follows.
                if (kvp.Key == ItemIdHelper.PLAYER_EXPERIENCE_ID)
                {
                    tempXP += kvp.Value;
                }
            }
            // Player loot
            if (lootResponseModel.levelup.level > _playerModel.playerLevel)
            {
                hasLeveledUp = true;
                tempLevel = lootResponseModel.levelup.level;
                // On a level-up, the server's XP replaces the summed value. For example, level 5
                // with levelup.level 6 and playerXp 20 gives tempLevel 6 and tempXP 20.
                tempXP = lootResponseModel.levelup.playerXp;
                foreach (System.Collections.Generic.KeyValuePair<uint, int> kvp in lootResponseModel.levelup.loots)
                {
                    _rewardModel.playerRewards[kvp.Key] = kvp.Value;
                    // playerRewardsTotal is not cleared here, so entries from earlier level-ups
                    // remain, and later values overwrite entries with the same key.
                    _rewardModel.playerRewardsTotal[kvp.Key] = kvp.Value;
                }
            }

            _playerModel.GainRewards(_rewardModel.battleRewards);
            _playerModel.GainRewards(_rewardModel.playerRewards);
            _playerModel.GainXp(tempXP, tempLevel);
            if (hasLeveledUp)
            {
                _playerModel.playerHasLeveledUp = true;
                _playerModel.playerLevelChanged.Execute(tempLevel);
            }
        }

        public override void Reset()
        {
        }
    }
}
