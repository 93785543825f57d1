/*
 * Checks the game's config rules. One test takes soldier 101 from the bundled config asset and
 * grows its Stat through SoldierProgression, first plainly and then with loadout percentages.
 * Another feeds inline JSON to CampaignParser and CampaignModel to order chapters and link
 * missions. A third feeds inline JSON to LootTableParser to check that a table merges its
 * sub-table's rewards by item.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Parser;
using CyneTor.Type;
using Json.Parser;
using Tests.Framework;
using Xunit;
using ZalroZa;

namespace Tests.Game
{
    /// <summary>The rules of the configs that the start-up and the screens rest on.</summary>
    public class ConfigRuleTests : ContextTest
    {
        [Fact]
        public void StatsGrowWithLevelRankAndEquippedGearThenWithTheLoadoutPercentagesAndGivePower()
        {
            var configs = new Dictionary<uint, SoldierConfig>();
            SoldierConfigParser.Parse(new LoadAssetService().LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Config/SoldiersConfig").text, configs);
            // Soldier 101 comes from the real config asset, so the base values asserted below
            // depend on that data.
            SoldierConfig ranger = configs[101];
            var progression = new SoldierProgression { soldierId = 101, soldierLevel = 3, rank = 2, gearLevel = 0, slotEquipped = 1 };

            var stat = new Stat(ranger.rawStat);
            progression.UpdateStat(stat, ranger);
            // offense 100 + 2 levels x 10 + 10% of that for rank 2; damage 40 + half the offense gained + 10 from the equipped slot 0
            Assert.Equal(122f, stat.psOffense, 3);
            Assert.Equal(61f, stat.bsDmg, 3);
            // Armor and HP grow from the asset's raw values; the expected 34.4 and 610 are checked
            // as they are.
            Assert.Equal(34.4f, stat.bsArmor, 3);
            Assert.Equal(610f, stat.bsHp, 3);
            // The expected sum lines up with 2000 for rank 2, 300 for level 3, the 122 offense, 34
            // as the whole part of the 34.4 armor, and 1220 as twice the 610 HP.
            Assert.Equal(2 * 1000 + 3 * 100 + 122 + 34 + 1220, progression.power);

            stat = new Stat(ranger.rawStat);
            // Percentages apply to the grown stat: offense 122 x 2 = 244, which gives damage 40 +
            // 144 x 0.5 + 10 = 122, and HP 610 x 1.5 = 915.
            progression.UpdateStat(stat, ranger, new Dictionary<uint, float> { { (uint)StatEnum.PS_OFFENSE, 2f }, { (uint)StatEnum.BS_HP, 1.5f } });
            Assert.Equal(40f + (244f - 100f) * 0.5f + 10f, stat.bsDmg, 3);
            Assert.Equal(915f, stat.bsHp, 3);
        }

        [Fact]
        public void ChaptersAreOrderedByIndexAndMissionsLinkedAcrossNormalChapters()
        {
            var chapters = new List<ChapterConfig>();
            var missions = new List<MissionConfig>();
            // The chapters are listed out of index order. Mission 12 carries a battle string,
            // mission 31 an environment that no chapter test finds, and mission 32 a lower-case
            // environment.
            CampaignParser.Parse(@"{
                ""PvE_Chapter_Converter"": [
                    { ""Chapter_ID_CRC"": 2, ""Chapter_Difficulty"": ""NORMAL"", ""Index"": 2 },
                    { ""Chapter_ID_CRC"": 1, ""Chapter_Difficulty"": ""NORMAL"", ""Index"": 1 },
                    { ""Chapter_ID_CRC"": 3, ""Chapter_Difficulty"": ""HARD"", ""Index"": 1 } ],
                ""PvE_Mission_Converter"": [
                    { ""Mission_ID_CRC"": 11, ""Chapter_CRC"": 1, ""Environment"": ""CHURCH"" },
                    { ""Mission_ID_CRC"": 12, ""Chapter_CRC"": 1, ""Environment"": ""CHURCH"", ""Battle"": ""7_Church"" },
                    { ""Mission_ID_CRC"": 21, ""Chapter_CRC"": 2, ""Environment"": ""NEW_YORK"" },
                    { ""Mission_ID_CRC"": 31, ""Chapter_CRC"": 3, ""Environment"": ""Unknown"" },
                    { ""Mission_ID_CRC"": 32, ""Chapter_CRC"": 3, ""Environment"": ""church"" } ] }", chapters, missions);
            var campaign = new CampaignModel();
            campaign.FillCollections(chapters, missions);

            // Normal chapters are sorted by Index, giving 1 then 2. Hard chapter 3 shares index 1
            // and is linked to normal chapter 1.
            Assert.Equal(new List<uint> { 1, 2 }, campaign.orderedNormalChapterIds);
            Assert.Equal(new List<uint> { 3 }, campaign.orderedHardChapterIds);
            Assert.Equal(2u, campaign.chapterIdToChapterConfig[1].nextChapterId);
            Assert.Equal(1u, campaign.chapterIdToChapterConfig[2].previousChapterId);
            Assert.Equal(3u, campaign.chapterIdToChapterConfig[1].hardChapterId);
            // "7_Church" gives battleId 7.
            Assert.Equal(7, campaign.missionIdToMissionConfig[12].battleId);
            // The last mission of chapter 1 links to the first mission of chapter 2.
            Assert.Equal(21u, campaign.missionIdToMissionConfig[12].nextMissionId);
            Assert.Equal(12u, campaign.missionIdToMissionConfig[21].previousMissionId);
            // Mission 31 is left out of chapter 3, so 32 is its only mission and has no previous
            // mission (0).
            Assert.Equal(new List<uint> { 32 }, campaign.chapterIdToChapterConfig[3].missionsIds);
            Assert.Equal(0u, campaign.missionIdToMissionConfig[32].previousMissionId);
        }

        [Fact]
        public void LootTablesMergeTheirSubTablesRewardsByItem()
        {
            // Table 1 lists item 100 (10 to 20) and sub-table 2. Table 2 lists item 100 (5 to 5)
            // and item 200 (1, marked First_Drop).
            Dictionary<uint, LootTable> tables = LootTableParser.Parse(JSON.CreateFromText(@"{
                ""Loot_Table_Define"": [ { ""Table_ID_CRC"": 1, ""Item Min"": 1, ""Item Max"": 2 }, { ""Table_ID_CRC"": 2 } ],
                ""Loot_Table_Item_List"": [
                    { ""Table_Key_CRC"": 1, ""Item_ID_CRC"": 100, ""Item_Min"": 10, ""Item_Max"": 20 },
                    { ""Table_Key_CRC"": 1, ""Item_Category"": ""LOOT_TABLE"", ""Item_ID_CRC"": 2 },
                    { ""Table_Key_CRC"": 2, ""Item_ID_CRC"": 100, ""Item_Min"": 5, ""Item_Max"": 5 },
                    { ""Table_Key_CRC"": 2, ""Item_ID_CRC"": 200, ""Item_Min"": 1, ""Item_Max"": 1, ""Special"": ""First_Drop"" } ] }"));

            List<LootReward> rewards = tables[1].singleLootRewards;
            Assert.Equal(new uint[] { 100, 200 }, rewards.ConvertAll(reward => reward.itemId));
            // Merging adds the quantities of the same item: 10 + 5 = 15 and 20 + 5 = 25. Item 200
            // is appended with its special tag.
            Assert.Equal((15, 25), (rewards[0].minQuantity, rewards[0].maxQuantity));
            Assert.Equal("First_Drop", rewards[1].special);
            // The sub-table keeps its own rewards unchanged after being merged into table 1.
            Assert.Equal((5, 5), (tables[2].singleLootRewards[0].minQuantity, tables[2].singleLootRewards[0].maxQuantity));
            // The table's "Item Max" of 2 becomes its maxQuantity.
            Assert.Equal(2, tables[1].maxQuantity);
        }
    }
}
