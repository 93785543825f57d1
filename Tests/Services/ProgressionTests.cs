/*
 * Exercises the progression and economy services on a started game, through the player model given
 * by the base class. It covers unlockables reached by player level and soldier rank, upgrade
 * checks, and the meta clock's energy refill. It also covers counts of possible mission runs and
 * auto-wins, soldier filtering and sorting, and a store purchase. Each case is set up by writing
 * model fields directly, and RunUntil waits where a server answer is needed. The meta clock test
 * steps EngineLoop frame by frame and changes the frame duration, restoring it afterwards.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using UnityEngine;
using Xunit;
using UPGRADE = CyneTor.Service.CheckSoldierUpgradeService.UPGRADE_TYPE;

namespace Tests.Services
{
    /// <summary>The progression and economy services of the started game.</summary>
    public class ProgressionTests : ServiceTest
    {
        /// <summary>
        /// RANGER and MEDIC are soldier ids, and MEDIC_TOKEN is the medic's token item.
        /// </summary>
        private const uint RANGER = 101, MEDIC = 102, MEDIC_TOKEN = 1102;

        [Fact]
        public void UnlockablesAreReachedByPlayerLevelAndSoldierRank()
        {
            StartGame();
            ProgressionService progression = Service<ProgressionService>();
            Assert.True(player.HasPlayerUnlockable(UnlockableTypeEnum.NORMAL_CAMPAIGN));
            Assert.False(player.HasPlayerUnlockable(UnlockableTypeEnum.EVENT_HUB));

            // the loot controller's level-up, as the server answered it
            player.GainXp(0, 3);
            // playerLevelChanged is fired by hand with the new level, and the service then lists
            // EVENT_HUB as a last unlockable. Saving grants it, while lastPlayerLevel still reads
            // 1.
            player.playerLevelChanged.Execute(3);
            Assert.Equal(new[] { UnlockableTypeEnum.EVENT_HUB }, progression.GetLastPlayerUnlockables());
            progression.SaveAndResetPlayerLastUnlockables();
            Assert.True(player.HasPlayerUnlockable(UnlockableTypeEnum.EVENT_HUB));
            Assert.Equal(1, player.lastPlayerLevel);

            bool ranked = false;
            // The rank-up goes through the server, so the bound flag and RunUntil wait for
            // soldierRankUpgraded before the soldier unlockables are read.
            player.soldierRankUpgraded.Bind(id => ranked = true);
            Assert.False(player.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_PASSIVE_ONE, RANGER));
            Dispatch(new SoldierEvent(SoldierEvent.UPGRADE_SOLDIER_RANK, RANGER));
            RunUntil(() => ranked);
            Assert.Equal(new[] { UnlockableTypeEnum.ABILITY_PASSIVE_ONE }, progression.GetLastSoldierUnlockables(RANGER));
            Assert.True(player.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_PASSIVE_ONE, RANGER));
        }

        [Fact]
        public void SoldiersAreUpgradableByTokensLevelAndGearAndTokensMakeALockedSoldierAvailable()
        {
            StartGame();
            CheckSoldierUpgradeService upgrades = Service<CheckSoldierUpgradeService>();
            // At start the ranger can rank up and take gear but cannot level, and no locked
            // soldier is unlockable. GetFirstUnlockableSoldierId returns 0 for none.
            Assert.True(upgrades.IsSoldierUpgradable(RANGER, (int)UPGRADE.RANK));
            Assert.False(upgrades.IsSoldierUpgradable(RANGER, (int)UPGRADE.LEVEL));
            Assert.True(upgrades.IsSoldierUpgradable(RANGER, (int)UPGRADE.GEAR));
            Assert.Empty(upgrades.GetUnlockableSoldierIds());
            Assert.Equal(0u, upgrades.GetFirstUnlockableSoldierId());

            // One item 1101 fewer takes the rank upgrade away, and a player level of 2 makes the
            // level upgrade available.
            player.RemoveItems(1101, 1);
            player.playerLevel = 2;
            Assert.False(upgrades.IsSoldierUpgradable(RANGER, (int)UPGRADE.RANK));
            Assert.True(upgrades.IsSoldierUpgradable(RANGER, (int)UPGRADE.LEVEL));

            // the tokens that reach the first rank's cost make the medic available, once
            player.AddItems(MEDIC_TOKEN, 9);
            // Nine tokens fall short of the cost. The two single additions that follow reach it
            // and check that the medic is listed only once.
            Assert.Equal(0u, upgrades.GetFirstUnlockableSoldierId());
            player.AddItems(MEDIC_TOKEN, 1);
            player.AddItems(MEDIC_TOKEN, 1);
            Assert.Equal(new List<uint> { MEDIC }, player.newUnlockableSoldierIds);
            Assert.Equal(new List<uint> { MEDIC }, upgrades.GetUnlockableSoldierIds());
        }

        [Fact]
        public void TheMetaClockRefillsEnergyEachPeriodUpToTheLevelCapAndStopsWhilePaused()
        {
            StartGame();
            MetaClockService clock = Service<MetaClockService>();
            ConstantModel constants = Model<ConstantModel>();
            int ticks = 0;
            clock.clockTicked.Bind(() => ticks++);
            // The counter counts down the seconds to the next refill in a 360 s period, so just
            // after start it reads 358 to 360.
            Assert.InRange(player.itemIdToRefillSecondSpent[ItemIdHelper.ENERGY_ID], 358, 360);
            Assert.Equal(60, ItemHelper.GetItemCap(player, constants, ItemIdHelper.ENERGY_ID));
            Assert.Equal(5, ItemHelper.GetItemCap(player, constants, ItemIdHelper.BLUE_KEY_ID));

            player.RemoveItems(ItemIdHelper.ENERGY_ID, 2);
            // With 58 energy and 2 s left, the loop steps until the quantity changes, which takes
            // 60 to 121 frames (1 to 2 s at 60 fps). The refill gives 59 and resets the counter to
            // 360, and the clock ticks twice.
            player.itemIdToRefillSecondSpent[ItemIdHelper.ENERGY_ID] = 2;
            Assert.Equal(360 * 60 - 360 * 59, ItemHelper.GetFullRefillTime(player, constants, ItemIdHelper.ENERGY_ID));
            int frames = 0;
            for (; frames < 200 && player.GetItemQuantity(ItemIdHelper.ENERGY_ID) == 58; frames++) EngineLoop.Step();
            Assert.InRange(frames, 60, 121);
            Assert.Equal((59, 360), (player.GetItemQuantity(ItemIdHelper.ENERGY_ID), player.itemIdToRefillSecondSpent[ItemIdHelper.ENERGY_ID]));
            Assert.Equal(2, ticks);
            // 70 more frames bring the counter down to 359, and the 5 s pause then holds it there.
            EngineLoop.RunFrames(70);

            clock.ChangePauseState(true);
            EngineLoop.RunFrames(5 * 60);
            Assert.Equal(359, player.itemIdToRefillSecondSpent[ItemIdHelper.ENERGY_ID]);
            clock.ChangePauseState(false);

            // at the cap, a period passes and adds nothing
            player.AddItems(ItemIdHelper.ENERGY_ID, 1);
            // At 60 of 60, the counter running out after 1 s adds nothing.
            player.itemIdToRefillSecondSpent[ItemIdHelper.ENERGY_ID] = 1;
            EngineLoop.RunFrames(2 * 60);
            Assert.Equal(60, player.GetItemQuantity(ItemIdHelper.ENERGY_ID));

            // a frame three periods long (the game back from the background) gives the three refills
            player.RemoveItems(ItemIdHelper.ENERGY_ID, 5);
            float fixedStep = Time.fixedDeltaTime;
            // A single step lasting 3 × 360 = 1080 s takes 55 energy back to 58. The frame
            // duration and fixedDeltaTime are restored right after, so later frames run at 60 fps.
            EngineLoop.frameDuration = Time.fixedDeltaTime = 3 * 360;
            EngineLoop.Step();
            EngineLoop.frameDuration = 1f / 60f;
            Time.fixedDeltaTime = fixedStep;
            Assert.Equal(58, player.GetItemQuantity(ItemIdHelper.ENERGY_ID));
        }

        [Fact]
        public void RunsAndAutoWinsAreCountedFromTheEnergyTheSimulationPassesAndTheEventLimits()
        {
            StartGame();
            CampaignModel campaign = Model<CampaignModel>();
            EventModel events = Model<EventModel>();
            ItemsModel items = Model<ItemsModel>();
            ConstantModel constants = Model<ConstantModel>();
            // 60 energy at 6 per run allows 10 runs of 5101.
            Assert.Equal(60 / 6, CampaignHelper.GetNbMissionsPossible(player, campaign, items, constants, 5101));
            // a hard mission's runs: its energy price (12), within the daily hard completion limit (3)
            Assert.Equal(3, CampaignHelper.GetNbMissionsPossible(player, campaign, items, constants, 5201));
            player.missionIdToDailyCompletion[5201] = 2;
            // With two of the three daily completions used, 1 run is left. Auto-wins stay at 0
            // until the objectives reach 7.
            Assert.Equal(1, CampaignHelper.GetNbMissionsPossible(player, campaign, items, constants, 5201));
            Assert.Equal(0, CampaignHelper.GetNbAutoWinPossible(player, campaign, items, constants, 5101));
            // three stars: as many auto-wins as simulation passes (5), within the runs
            player.missionIdToObjectives[5101] = 7;
            Assert.Equal(5, CampaignHelper.GetNbAutoWinPossible(player, campaign, items, constants, 5101));

            // an event's runs: its keys, within its daily tries (5) and completions (3)
            Dispatch(new EventSelectEvent(EventEvent.SELECT_EVENT, 6501));
            // Event mission 6601 allows 3 runs, set by its completion limit. With 4 of 5 daily
            // tries used, 1 attempt is left, and with the 5 blue keys removed no run is possible.
            Assert.Equal(3, CampaignHelper.GetNbMissionsPossible(player, events, 6601));
            player.missionIdToDailyTry[6601] = 4;
            Assert.Equal(1, CampaignHelper.GetNbAttemptPossible(player, events, 6601));
            player.RemoveItems(ItemIdHelper.BLUE_KEY_ID, 5);
            Assert.Equal(0, CampaignHelper.GetNbMissionsPossible(player, events, 6601));
        }

        [Fact]
        public void TheSoldierCollectionIsFilteredByRoleAndLockAndSortedByNameOrPower()
        {
            StartGame();
            Assert.Equal(new List<uint> { RANGER, MEDIC }, player.sortedSoldierIds);
            // Filtering by the support role keeps only the medic. Given the DPS role and false,
            // the count helper finds one soldier.
            Dispatch(new FilterPlayerSoldiersEvent(FilterPlayerSoldiersEvent.FILTER_COLLECTION, new List<uint> { SoldierLayerHelper.ROLE_SUPPORT }));
            Assert.Equal(new List<uint> { MEDIC }, player.sortedSoldierIds);
            Assert.Equal(1, FilterSoldierHelper.GetSoldierCountByFilters(new List<uint> { SoldierLayerHelper.ROLE_DPS }, false, Model<SoldiersModel>(), player));

            // A null role list with true keeps only the unlocked soldiers, here the ranger. An
            // event with no arguments then clears the filter, and the name sort puts the ranger
            // before the medic.
            Dispatch(new FilterPlayerSoldiersEvent(FilterPlayerSoldiersEvent.FILTER_COLLECTION, null, true));
            Assert.Equal(new List<uint> { RANGER }, player.sortedSoldierIds);
            Dispatch(new FilterPlayerSoldiersEvent(FilterPlayerSoldiersEvent.FILTER_COLLECTION));
            Dispatch(new SortPlayerSoldiersEvent(SortPlayerSoldiersEvent.SORT_COLLECTION, SoldierSortingEnum.NAME));
            Assert.Equal(new List<uint> { RANGER, MEDIC }, player.sortedSoldierIds);
        }

        [Fact]
        public void AGachaBoughtInTheStoreGivesItsLootTableAtItsMaximumForItsPrice()
        {
            StartGame();
            RewardModel rewards = Model<RewardModel>();
            // Buying item 8002 with argument 0 leaves 30 hard currency.
            Dispatch(new StoreEvent(StoreEvent.BUY_ITEM, 8002, 0));
            Assert.Equal(30, player.GetItemQuantity(ItemIdHelper.HARD_CURRENCY_ID));
            // the table's fixed reward at its maximum (150 credits) and one reward of its sub-table
            int training = rewards.storeGains.TryGetValue(ItemIdHelper.TRAINING_MATERIAL_IDS[0], out int quantity) ? quantity : 0;
            // If the sub-table's reward was two training materials, the credit gain is the 150
            // maximum; otherwise it is 180. The player's credits are then 1000 plus that gain, for
            // example 1000 + 150 = 1150.
            Assert.Equal(training == 2 ? 150 : 180, rewards.storeGains[ItemIdHelper.SOFT_CURRENCY_ID]);
            Assert.Equal(1000 + rewards.storeGains[ItemIdHelper.SOFT_CURRENCY_ID], player.GetItemQuantity(ItemIdHelper.SOFT_CURRENCY_ID));
        }
    }
}
