/*
 * Plays the game's client flow end to end through the ServerTest base. StartGame boots
 * GameContextProxy until the starting model is READY, then each test dispatches game events whose
 * controllers reach the server, and checks the player, reward, objective and event models and the
 * signals they fire. Push is the wait point for requests that end in an activity: it primes
 * _denied and completedObjectiveQuantity, then runs until the activity is refused or answered.
 * Pulls are awaited through their own update signals. Most tests end with
 * AssertItemsAgreeWithServer, which pulls the item stock and compares it with the client's
 * quantities.
 */
using System.Collections.Generic;
using CyneTor.Context;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using Fentanor.AI.Core.Msa;
using Tests.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valmetec.Event;
using Valmetec.Model;
using Valmetec.Network;
using Xunit;

namespace Tests.Game
{
    /// <summary>The game's activities and pulls: the game's events, its network controllers, the server stand-in, the models.</summary>
    public class ActivityTests : ServerTest
    {
        /// <summary>
        /// These are item ids looked up in the player's quantities, the reward maps and the server
        /// stock. TOKEN_101 and TOKEN_102 are the items spent on soldiers 101 and 102.
        /// </summary>
        private const uint TOKEN_101 = 1101, TOKEN_102 = 1102, BLUE_KEY = 3848593488, TRAINING_1 = 1015913499, TRAINING_2 = 396414936;

        /// <summary>
        /// _player and _network are reassigned by every StartGame call, including the second one
        /// after the scene reload.
        /// </summary>
        private PlayerModel _player;
        private NetworkService _network;
        /// <summary>
        /// Set by the activityDenied binding and cleared at the start of each Push.
        /// </summary>
        private bool _denied;

        private static T Model<T>() where T : IModel
        {
            return current.models.GetModel<T>();
        }

        private static void Dispatch(ValmetecEvent evt)
        {
            current.dispatcher.Dispatch(evt);
        }

        /// <summary>Starts the game for a returning player, to the HUB.</summary>
        private void StartGame()
        {
            // Written before the proxy starts, so the value is already in place when the game
            // boots.
            PlayerPrefs.SetInt("TCSF_First_Session", 1);
            StartProxy<GameContextProxy>();
            // Blocks until the starting model reports READY. Only then are the player model and
            // the services read.
            RunUntil(() => Model<StartingApplicationModel>().state == ModelState.READY);
            _player = Model<PlayerModel>();
            // The network service is found by type among the running services, and its
            // activityDenied signal feeds _denied.
            _network = (NetworkService)current.services.Find(service => service is NetworkService);
            _network.activityDenied.Bind(denied => _denied = true);
        }

        /// <summary>Dispatches an event whose controller pushes an activity; true once answered, false if refused.</summary>
        private bool Push(ValmetecEvent evt)
        {
            _denied = false;
            // No answer leaves int.MinValue behind. Any answered activity writes
            // completedObjectiveQuantity, even when the value is unchanged, as when it stays 1
            // across the energy purchase. So the wait can end on either outcome.
            _player.completedObjectiveQuantity = int.MinValue;
            Dispatch(evt);
            RunUntil(() => _denied || _player.completedObjectiveQuantity != int.MinValue);
            return !_denied;
        }

        private int Items(uint itemId)
        {
            return _player.GetItemQuantity(itemId);
        }

        /// <summary>Prepares the mission (paying its entry price), then plays it to a victory without deaths.</summary>
        private void WinMission(uint missionId)
        {
            // Chapter 5001 and the mission are selected, and the battle is initialised, before
            // MISSION_PREPARE is pushed.
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, 5001));
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, missionId));
            Dispatch(new BattleEvent(BattleEvent.INITIALIZE_BATTLE));
            Assert.True(Push(new NetworkEvent(NetworkEvent.MISSION_PREPARE)));
            // The battle result is filled in between prepare and play, so it is in place when
            // MISSION_PLAY is pushed.
            EndBattle(7);
            Assert.True(Push(new NetworkEvent(NetworkEvent.MISSION_PLAY)));
        }

        /// <summary>What the battle leaves in the battle model: its objectives, recaps and timer.</summary>
        private static void EndBattle(int missionObjective)
        {
            BattleModel battle = Model<BattleModel>();
            // The objective value set here comes back in missionIdToObjectives after reconnecting,
            // as the first test checks with 7.
            battle.missionObjective = missionObjective;
            battle.alliesCharacterRecaps = new List<CharacterRecap>();
            battle.enemiesCharacterRecaps = new List<CharacterRecap>();
            battle.timer = new Timer(180f, false, null);
        }

        /// <summary>The server's item stock (the itemstock pull) holds what the client's player model holds.</summary>
        private void AssertItemsAgreeWithServer()
        {
            // The pull fills a new ItemStock and reports through its callback. The wait ends only
            // on a successful pull.
            ItemStock stock = new ItemStock();
            bool pulled = false;
            _network.PullModel(stock, null, success => pulled = success);
            RunUntil(() => pulled);
            // Every entry the server returns is compared. Ids the client holds but the stock omits
            // are not checked.
            Assert.All(stock.itemIdToQuantity, item => Assert.Equal(item.Value, Items(item.Key)));
        }

        [Fact]
        public void MissionPreparedPlayedThenSimulatedLootsItemsAndLevelsThePlayerUp()
        {
            StartGame();
            bool synchronised = false;
            int levelReached = 0;
            // Both signals are bound before the mission, so the synchronisation and the level
            // reached are recorded.
            Model<BattleModel>().missionSynchronised.Bind(() => synchronised = true);
            _player.playerLevelChanged.Bind(level => levelReached = level);
            RewardModel rewards = Model<RewardModel>();

            WinMission(5101);
            Assert.True(synchronised);
            // Energy starts at 60, as the refused-activities test reads, so 54 means preparing
            // took 6.
            Assert.Equal(54, Items(ItemIdHelper.ENERGY_ID));
            Assert.Equal(10, rewards.battleRewards[TOKEN_102]);
            Assert.Equal(10, rewards.battleRewards[ItemIdHelper.PLAYER_EXPERIENCE_ID]);
            Assert.InRange(rewards.battleRewards[ItemIdHelper.SOFT_CURRENCY_ID], 120, 180);
            Assert.Equal(10, Items(TOKEN_102));
            // Soft currency starts at 1000 and gains exactly the looted amount, which the test
            // only bounds to 120–180.
            Assert.Equal(1000 + rewards.battleRewards[ItemIdHelper.SOFT_CURRENCY_ID], Items(ItemIdHelper.SOFT_CURRENCY_ID));
            Assert.Equal(10, _player.playerXp);
            Assert.Equal(1, _player.playerLevel);

            // Four simulations add 40 XP to the earlier 10, making 50. That takes the player to
            // level 2 with 0 XP left, leaves the simulate currency at 1, and counts 4 completions
            // of the mission for the day.
            Assert.True(Push(new CampaignSimulateEvent(CampaignEvent.SIMULATE_MISSION, 5101, 4)));
            // Simulated loot carries no TOKEN_102.
            Assert.False(rewards.battleRewards.ContainsKey(TOKEN_102));
            Assert.Equal(40, rewards.battleRewards[ItemIdHelper.PLAYER_EXPERIENCE_ID]);
            Assert.Equal(1, Items(ItemIdHelper.SIMULATE_CURRENCY_ID));
            Assert.Equal(4, _player.missionIdToDailyCompletion[5101]);
            Assert.Equal((2, 0, 2), (_player.playerLevel, _player.playerXp, levelReached));
            Assert.True(_player.playerHasLeveledUp);
            Assert.Equal(30, rewards.playerRewards[ItemIdHelper.ENERGY_ID]);
            // 54 − 4×6 + 30 = 60: six energy per simulated run, then the 30 granted by the
            // level-up reward.
            Assert.Equal(54 - 4 * 6 + 30, Items(ItemIdHelper.ENERGY_ID));
            AssertItemsAgreeWithServer();

            // the next connection brings back the three objectives of the victory (no death, within the objective timer)
            SceneManager.LoadScene(0);
            EngineLoop.Step();
            StartGame();
            Assert.Equal(7, _player.missionIdToObjectives[5101]);
        }

        [Fact]
        public void SoldierUnlockedRankedUpTrainedAndGearedForTheirCosts()
        {
            StartGame();
            var signals = new List<string>();
            _player.soldierUnlocked.Bind(id => signals.Add("unlocked " + id));
            _player.soldierRankUpgraded.Bind(id => signals.Add("rank " + id));
            _player.soldierTrained.Bind(id => signals.Add("trained " + id));
            _player.soldierModEquipped.Bind(id => signals.Add("equipped " + id));
            _player.soldierModLevelUpgraded.Bind(id => signals.Add("gear " + id));
            WinMission(5101);
            // the player's level 2 (50 XP) lets the soldiers train to it
            Assert.True(Push(new CampaignSimulateEvent(CampaignEvent.SIMULATE_MISSION, 5101, 4)));
            // Soft currency after the simulations is the baseline that every later cost is
            // measured from.
            int soft = Items(ItemIdHelper.SOFT_CURRENCY_ID);
            SoldierProgression ranger = _player.soldierIdToSoldierProgression[101];
            int power = ranger.power;

            // Unlocking 102 spends all 10 TOKEN_102 from the win and leaves the soldier at rank 1
            // in the unlocked list.
            Assert.True(Push(new SoldierEvent(SoldierEvent.UNLOCK_SOLDIER, 102)));
            Assert.True(_player.soldierIdToSoldierProgression[102].unlocked);
            Assert.Equal((1, 0), (_player.soldierIdToSoldierProgression[102].rank, Items(TOKEN_102)));
            Assert.Contains(_player.soldierIdToSoldierProgression[102], _player.unlockedSoldiers);

            // Rank 2 for soldier 101 spends every TOKEN_101 and 1000 soft currency.
            Assert.True(Push(new SoldierEvent(SoldierEvent.UPGRADE_SOLDIER_RANK, 101)));
            Assert.Equal((2, 0, soft - 1000), (ranger.rank, Items(TOKEN_101), Items(ItemIdHelper.SOFT_CURRENCY_ID)));

            bool trainingInfo = false;
            _player.trainingInfoUpdated.Bind(id => trainingInfo = true);
            // Training info is a pull, so it is awaited through trainingInfoUpdated instead of
            // with Push.
            Dispatch(new SoldierEvent(SoldierEvent.TRAINING_INFO, 101));
            RunUntil(() => trainingInfo);
            TrainingSolution solution = _player.soldierIdToTrainingSolution[101];
            Assert.Equal((2, 5), (solution.startLevel, solution.stopLevel));
            TrainingExpense expense = solution.GetTrainingExpenseAtLevel(2);
            // The test values TRAINING_1 at 10 XP and TRAINING_2 at 50. The solution spends every
            // TRAINING_1 and costs 100 soft currency plus its modulo.
            int trainingXp = expense.materialQuantities[0] * 10 + expense.materialQuantities[1] * 50;
            Assert.Equal((Items(TRAINING_1), 100), (expense.materialQuantities[0], expense.softCurrencyCost - expense.modulo));
            int[] materials = { Items(TRAINING_1), Items(TRAINING_2) };
            Assert.True(Push(new SoldierTrainingEvent(SoldierEvent.TRAIN_SOLDIER, 101, 2)));
            // After training to level 2 the leftover modulo stays as XP, and modulo equals
            // trainingXp − 100, so the soft cost is exactly trainingXp. For example, 3 of the
            // first material and 2 of the second give 130 XP, a modulo of 30 and a cost of 130.
            Assert.Equal((2, expense.modulo, trainingXp - 100), (ranger.soldierLevel, ranger.xp, expense.modulo));
            Assert.Equal(materials[1] - expense.materialQuantities[1], Items(TRAINING_2));
            Assert.Equal((0, soft - 1000 - trainingXp), (Items(TRAINING_1), Items(ItemIdHelper.SOFT_CURRENCY_ID)));

            // One equip per slot 0–3 must use up items 3001 to 3004 in full.
            for (int slot = 0; slot < 4; slot++) Assert.True(Push(new SoldierModEvent(SoldierEvent.EQUIP_SOLDIER, 101, slot)));
            Assert.Equal((15, 0), (ranger.slotEquipped, Items(3001) + Items(3002) + Items(3003) + Items(3004)));
            // The gear upgrade raises gearLevel to 1 and clears the equipped slots.
            Assert.True(Push(new SoldierEvent(SoldierEvent.UPGRADE_SOLDIER_MOD, 101)));
            Assert.Equal((1, 0), (ranger.gearLevel, ranger.slotEquipped));
            // Power must end more than 1000 + 100 + 800 = 1900 above its value after the
            // simulations.
            Assert.True(ranger.power > power + 1000 + 100 + 800);
            // Signals must fire in request order, with one equip signal per slot.
            Assert.Equal(new[] { "unlocked 102", "rank 101", "trained 101", "equipped 101", "equipped 101", "equipped 101", "equipped 101", "gear 101" }, signals);
            AssertItemsAgreeWithServer();
        }

        [Fact]
        public void WonMissionsCompleteTheDailyObjectiveAndTheChapterWhoseRewardsBuyEnergy()
        {
            StartGame();
            var claims = new List<string>();
            _player.dailyObjectiveClaimed.Bind(id => claims.Add("objective " + id));
            _player.chapterRewardClaim.Bind(id => claims.Add("chapter " + id));
            bool objectivesPulled = false;
            ObjectiveModel objectives = Model<ObjectiveModel>();
            objectives.objectiveInfoUpdated.Bind(updated => objectivesPulled = true);
            // Two wins and one simulation count as three missions toward objective 6001, the
            // currentQuantity checked below.
            WinMission(5101);
            WinMission(5102);
            Assert.True(Push(new CampaignSimulateEvent(CampaignEvent.SIMULATE_MISSION, 5101, 1)));
            Assert.Equal(1, _player.completedObjectiveQuantity);

            // The objective info is pulled and awaited through objectiveInfoUpdated.
            Dispatch(new ObjectiveEvent(ObjectiveEvent.OBJECTIVE_INFO));
            RunUntil(() => objectivesPulled);
            Assert.Equal((3, false), (objectives.idToObjectiveResponse[6001].currentQuantity, objectives.idToObjectiveResponse[6001].isCollected));
            Assert.Equal((0, 1), (objectives.idToObjectiveResponse[6000].currentQuantity, objectives.allObjectiveQuantity));

            // Hard currency starts at 50, so the claim adds 20 and the chapter reward another 20,
            // reaching 90.
            Assert.True(Push(new ObjectiveClaimEvent(ObjectiveEvent.CLAIM, 6001)));
            Assert.True(objectives.idToObjectiveResponse[6001].isCollected);
            Assert.Equal((70, 1), (Items(ItemIdHelper.HARD_CURRENCY_ID), _player.completedObjectiveQuantity));
            Assert.True(Push(new CampaignEvent(CampaignEvent.PICK_CHAPTER_REWARD, 5001)));
            Assert.Contains(5001u, _player.chapterIdRewarded);
            Assert.Equal(90, Items(ItemIdHelper.HARD_CURRENCY_ID));

            int energy = Items(ItemIdHelper.ENERGY_ID);
            // The quick energy purchase turns 60 hard currency into 60 energy, taking hard
            // currency from 90 down to 30.
            Assert.True(Push(new ItemEvent(ItemEvent.BUY_QUICK_ITEM, ItemIdHelper.ENERGY_ID)));
            Assert.Equal((energy + 60, 30, 1), (Items(ItemIdHelper.ENERGY_ID), Items(ItemIdHelper.HARD_CURRENCY_ID), _player.completedObjectiveQuantity));
            // Claims must be signalled in the order they were made.
            Assert.Equal(new[] { "objective 6001", "chapter 5001" }, claims);
            AssertItemsAgreeWithServer();
        }

        [Fact]
        public void EventMissionsArePulledPlayedAndSimulatedWithinTheEventLimits()
        {
            StartGame();
            EventModel events = Model<EventModel>();
            bool pulled = false;
            events.eventInfoUpdated.Bind(updated => pulled = true);
            // Event info is a pull awaited through eventInfoUpdated, and it must list only event
            // 6501.
            Dispatch(new EventEvent(EventEvent.EVENT_INFO));
            RunUntil(() => pulled);
            Assert.Equal(new List<uint> { 6501 }, events.orderedEventIds);

            // The event, the mission, a team of soldier 101 and two orders are picked before the
            // battle is initialised and prepared.
            Dispatch(new EventSelectEvent(EventEvent.SELECT_EVENT, 6501));
            Dispatch(new EventMissionSelectEvent(EventEvent.SELECT_MISSION, 6601));
            Dispatch(new PickTeamEvent(PickTeamEvent.PICK_TEAM, GameModeEnum.EVENT, new List<uint> { 101 }));
            Dispatch(new PickOrderEvent(PickOrderEvent.PICK_ORDERS, GameModeEnum.EVENT, 0, 7001));
            Dispatch(new PickOrderEvent(PickOrderEvent.PICK_ORDERS, GameModeEnum.EVENT, 1, 7002));
            Dispatch(new BattleEvent(BattleEvent.INITIALIZE_BATTLE));
            Assert.True(Push(new NetworkEvent(NetworkEvent.EVENT_PREPARE)));
            // tracked with the event mission's own time limit
            KeyValuePair<string, string> started = global::RennoVio.RennovioManager.Instance.sentEvents.FindLast(e => e.Key == "BATTLE_PVE_START");
            Assert.Equal(240, (int)Newtonsoft.Json.Linq.JObject.Parse(started.Value)["battle_time_limit"]);
            EndBattle(1);
            Assert.True(Push(new NetworkEvent(NetworkEvent.EVENT_PLAY)));
            // Playing the event mission yields 4 BLUE_KEY and 10 TOKEN_102.
            Assert.Equal((4, 10), (Items(BLUE_KEY), Items(TOKEN_102)));

            // simulated while another mission of the event is selected, the mission counts its own tries
            Dispatch(new EventMissionSelectEvent(EventEvent.SELECT_MISSION, 6602));
            // Two simulations spend one BLUE_KEY each, 4 down to 2, and bring the mission's daily
            // tries to 3: one play plus two simulations.
            Assert.True(Push(new EventSimulateEvent(EventEvent.SIMULATE_MISSION, 6601, 2)));
            Assert.Equal((2, 3, 3), (Items(BLUE_KEY), Items(ItemIdHelper.SIMULATE_CURRENCY_ID), _player.missionIdToDailyTry[6601]));
            // A third simulation is refused and spends nothing.
            Assert.False(Push(new EventSimulateEvent(EventEvent.SIMULATE_MISSION, 6601, 1)));
            Assert.Equal((2, 3), (Items(BLUE_KEY), Items(ItemIdHelper.SIMULATE_CURRENCY_ID)));
            AssertItemsAgreeWithServer();
        }

        [Fact]
        public void PullsFindTheItemAndTheSoldiersThatCanTrain()
        {
            StartGame();
            ItemLocatorModel locator = Model<ItemLocatorModel>();
            bool trainable = false;
            _player.trainableInfoUpdated.Bind(() => trainable = true);

            // Both pulls are dispatched at once and awaited together.
            Dispatch(new ItemEvent(ItemEvent.FIND_ITEM, TOKEN_102));
            Dispatch(new SoldierEvent(SoldierEvent.TRAINABLE_INFO, 0));
            RunUntil(() => locator.missionIdToFindItemResponse.Count > 0 && trainable);
            // Missions 5101 and 5102 and event 6501 drop the item. A mission drop of at most 10
            // matches the 10 tokens one win gave in the first test.
            Assert.Equal(new[] { 5101u, 5102u }, locator.missionIdToFindItemResponse.Keys);
            Assert.Equal(new[] { 6501u }, locator.eventIdToFindItemResponse.Keys);
            Assert.Contains(locator.missions[0].items, item => item.id == TOKEN_102 && item.maxDropCount == 10);
            Assert.Empty(locator.objectives);
            // Only soldier 101 is listed as trainable.
            Assert.Equal(new Dictionary<uint, bool> { { 101, true } }, _player.soldierIdToTrainable);
        }

        [Fact]
        public void RefusedActivitiesFireActivityDeniedAndLeaveTheModelsUnchanged()
        {
            StartGame();
            // With 50 hard currency against the 60 the quick energy purchase took in the
            // objectives test, the purchase is refused and both amounts stay as they were.
            Assert.False(Push(new ItemEvent(ItemEvent.BUY_QUICK_ITEM, ItemIdHelper.ENERGY_ID)));
            Assert.Equal((60, 50), (Items(ItemIdHelper.ENERGY_ID), Items(ItemIdHelper.HARD_CURRENCY_ID)));
            // Unlocking 102 before any mission is won is refused.
            Assert.False(Push(new SoldierEvent(SoldierEvent.UNLOCK_SOLDIER, 102)));
            Assert.False(_player.soldierIdToSoldierProgression[102].unlocked);
            // no soldier trains past the player's level, though the player has what level 2 takes
            bool trainingInfo = false;
            _player.trainingInfoUpdated.Bind(id => trainingInfo = true);
            Dispatch(new SoldierEvent(SoldierEvent.TRAINING_INFO, 101));
            RunUntil(() => trainingInfo);
            Assert.False(Push(new SoldierTrainingEvent(SoldierEvent.TRAIN_SOLDIER, 101, 2)));
            Assert.Equal(1, _player.soldierIdToSoldierProgression[101].soldierLevel);
            // Claiming 6001 before any mission is played is refused.
            Assert.False(Push(new ObjectiveClaimEvent(ObjectiveEvent.CLAIM, 6001)));
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, 5001));
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, 5102));
            // Preparing 5102 is refused, and the soft currency stays at 1000.
            Assert.False(Push(new NetworkEvent(NetworkEvent.MISSION_PREPARE)));
            Assert.Equal(1000, Items(ItemIdHelper.SOFT_CURRENCY_ID));
            AssertItemsAgreeWithServer();
        }
    }
}
