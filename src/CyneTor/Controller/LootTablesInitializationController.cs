/*
 * Builds loot tables from game data and links their rewards to campaign missions and chapters. The
 * JSON is parsed into a table map. Then every mission and chapter config is walked, and the
 * rewards of the table named by its reward field are added under its id. The campaign model must
 * already hold its mission and chapter configs, or no links are built.
 */
namespace CyneTor.Controller
{
    using ZalroZa;
    using Helper;
    using Model;
    using Valmetec.Controller;
    using Parser;
    using Type;
    using Json.Parser;

    public class LootTablesInitializationController : AbstractController
    {
        private LootTableModel _lootTableModel;
        private LoadAssetService _loadAssetService;

        private CampaignModel _campaignModel;

        public LootTablesInitializationController() : base()
        {
        }

        public override void CreationComplete()
        {
            _lootTableModel = GetModel<LootTableModel>();
            _campaignModel = GetModel<CampaignModel>();
            _loadAssetService = GetService<LoadAssetService>();
        }

        public override void Execute()
        {
            string lootTablesJson = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Loot_Table_Info").text;

            JSON json = JSON.CreateFromText(lootTablesJson);

            _lootTableModel.lootTableIdToLootTable = LootTableParser.Parse(json);

            // Build missionId to LootReward list
            foreach (MissionConfig missionConfig in _campaignModel.missionIdToMissionConfig.Values)
            {
                // Every mission's reward id must be a key in the table map, because the lookup
                // uses the indexer.
                LootTable lootTable = _lootTableModel.lootTableIdToLootTable[missionConfig.reward];
                int length = lootTable.singleLootRewards.Count;
                for (int i = 0; i < length; i++)
                {
                    LootReward lootReward = lootTable.singleLootRewards[i];
                    // Rewards marked First_Drop are left out of the regular list. The
                    // first-rewards list gets every reward, including the First_Drop ones.
                    if (lootReward.special != "First_Drop")
                    {
                        _lootTableModel.missionIdToLootRewards.Add(missionConfig.missionId, lootTable.singleLootRewards[i]);
                    }
                    _lootTableModel.missionIdToFirstRewards.Add(missionConfig.missionId, lootTable.singleLootRewards[i]);
                }
            }

            // Build chapterId to LootReward list
            foreach (ChapterConfig chapterConfig in _campaignModel.chapterIdToChapterConfig.Values)
            {
                LootTable lootTable = _lootTableModel.lootTableIdToLootTable[chapterConfig.reward];
                int length = lootTable.singleLootRewards.Count;
                for (int i = 0; i < length; i++)
                {
                    // Chapter rewards have no First_Drop split, so every reward in the table is
                    // added.
                    _lootTableModel.chapterIdToLootRewards.Add(chapterConfig.id, lootTable.singleLootRewards[i]);
                }
            }
            _lootTableModel.state = Valmetec.Model.ModelState.INITED;
        }

        public override void Reset()
        {
        }
    }
}
