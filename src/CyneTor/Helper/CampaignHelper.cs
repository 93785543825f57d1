/*
 * Works out how many times a player can play, or auto-win, a campaign or event mission from item
 * balances, per-mission prices and daily counters. It also holds the column names for campaign
 * data. The auto-win counts are capped by the mission counts, and the event mission count is
 * capped by the attempt count. Every lookup indexes dictionaries directly by mission id, so an id
 * missing from any of them throws KeyNotFoundException.
 */
namespace CyneTor.Helper
{
    using CyneTor.Enum;
    using CyneTor.Model;

    public class CampaignHelper
    {
        public static readonly string CHAPTERS_ROOT     = "PvE_Chapter_Converter";
        public static readonly string MISSIONS_ROOT     = "PvE_Mission_Converter";
        public static readonly string CHAPTER_ID_REFERENCE  = "Chapter_ID";
        /// <summary>
        /// Some columns are the suffixed forms from ConfigHelper.GetCorrectColumnName: the mission
        /// and chapter ids, the rewards, and Chapter. For example, "Chapter_ID" becomes
        /// "Chapter_ID_CRC", while the _REFERENCE fields keep the bare names.
        /// </summary>
        public static readonly string CHAPTER_ID            = ConfigHelper.GetCorrectColumnName(CHAPTER_ID_REFERENCE);
        public static readonly string CHAPTER_NAME          = "Chapter_Name";
        public static readonly string CHAPTER_DIFFICULTY    = "Chapter_Difficulty";
        public static readonly string CHAPTER_REWARD_REFERENCE  = "Completion_Reward";
        public static readonly string CHAPTER_REWARD        = ConfigHelper.GetCorrectColumnName(CHAPTER_REWARD_REFERENCE);
        public static readonly string LEVEL_NEEDED          = "Level_Needed";
        public static readonly string INDEX                 = "Index";
        public static readonly string CHAPTER               = ConfigHelper.GetCorrectColumnName("Chapter");
        public static readonly string MISSION_ID_REFERENCE  = "Mission_ID";
        public static readonly string MISSION_ID            = ConfigHelper.GetCorrectColumnName(MISSION_ID_REFERENCE);
        public static readonly string MISSION_NAME          = "Mission_Name";
        public static readonly string PRICE                 = "Entry_Price";
        public static readonly string SIMULATION_PRICE      = "Simulation_Cost";
        public static readonly string BATTLE_ID             = "Battle";
        public static readonly string ENVIRONMENT           = "Environment";
        public static readonly string MISSION_TIMER         = "Mission_Timer";

        public static readonly string BOSS_BATTLE           = "Boss_Battle";

        public static readonly string SURPRISE_WAVE     = "Surprise_Wave";

        public static readonly string ORDER        = "order";
        public static readonly string MISSION_OBJECTIVE_TIMER_VALUE = "Objective_Timer_Value";
        public static readonly string MISSION_REWARD_REFERENCE  = "First_Reward";
        public static readonly string MISSION_REWARD            = ConfigHelper.GetCorrectColumnName(MISSION_REWARD_REFERENCE);
        public static readonly string SCRIPTED_SOLDIER          = "Scripted_Soldier";
        public static readonly int    OBJECTIF_PER_MISSION              = 3;

        /// <summary>
        /// Returns non-zero only when the stored objective value is exactly 7. Then it returns the
        /// smaller of the playable count and the simulate currency divided by the simulation price,
        /// with integer division rounding down. For example, 4 playable, 5 currency and price 2
        /// give 5/2=2, then min(4,2)=2. A price of zero throws DivideByZeroException.
        /// </summary>
        public static int GetNbAutoWinPossible(PlayerModel playerModel, CampaignModel campaignModel, ItemsModel itemsModel, ConstantModel constantModel, uint missionID)
        {
            if (playerModel.missionIdToObjectives[missionID] == 7)
            {
                return System.Math.Min(GetNbMissionsPossible(playerModel, campaignModel, itemsModel, constantModel, missionID), playerModel.GetItemQuantity(ItemIdHelper.SIMULATE_CURRENCY_ID) / campaignModel.missionIdToMissionConfig[missionID].simulationPrice.amount);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same rule as the campaign overload, using the event's mission config and the event
        /// overload of GetNbMissionsPossible.
        /// </summary>
        public static int GetNbAutoWinPossible(PlayerModel playerModel, EventModel eventModel, uint missionID)
        {
            if (playerModel.missionIdToObjectives[missionID] == 7)
            {
                return System.Math.Min(GetNbMissionsPossible(playerModel, eventModel, missionID), playerModel.GetItemQuantity(ItemIdHelper.SIMULATE_CURRENCY_ID) / eventModel.idToMissionConfig[missionID].simulationPrice.amount);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// NORMAL chapters are limited only by energy divided by the entry price. Other chapters
        /// are also limited by the hard completion limit constant minus today's completions. For
        /// example, 30 energy at price 6 gives 5, and a limit of 3 with 1 done gives 2, so the
        /// result is 2.
        /// </summary>
        public static int GetNbMissionsPossible(PlayerModel playerModel, CampaignModel campaignModel, ItemsModel itemsModel, ConstantModel constantModel, uint missionId)
        {
            if (campaignModel.chapterIdToChapterConfig[campaignModel.missionIdToMissionConfig[missionId].chapterId].type == MissionTypeEnum.NORMAL)
            {
                return playerModel.GetItemQuantity(ItemIdHelper.ENERGY_ID) / campaignModel.missionIdToMissionConfig[missionId].entryPrice.amount;
            }
            else
            {
                return System.Math.Min(playerModel.GetItemQuantity(ItemIdHelper.ENERGY_ID) / campaignModel.missionIdToMissionConfig[missionId].entryPrice.amount, (int)constantModel.idToConstant[ConstantIdHelper.MISSION_HARD_COMPLETION_LIMIT] - playerModel.missionIdToDailyCompletion[missionId]);
            }
        }

        /// <summary>
        /// Pays in the item named by the entry price rather than fixed energy. With both event
        /// limits at zero the balance alone decides; otherwise GetNbAttemptPossible caps it.
        /// </summary>
        public static int GetNbMissionsPossible(PlayerModel playerModel, EventModel eventModel, uint missionId)
        {
            int nbMax = playerModel.GetItemQuantity(eventModel.idToMissionConfig[missionId].entryPrice.itemId) / eventModel.idToMissionConfig[missionId].entryPrice.amount;

            if (eventModel.currentConfig.tryLimit == 0 && eventModel.currentConfig.completionLimit == 0)
            {
                return nbMax;
            }

            return System.Math.Min(nbMax, GetNbAttemptPossible(playerModel, eventModel, missionId));
        }

        /// <summary>
        /// With a completion limit set, returns the remaining completions. If a try limit is also
        /// set, it returns the smaller of remaining tries and remaining completions; with no
        /// completion limit, it returns remaining tries. For example, try limit 5 with 2 tried and
        /// completion limit 2 with 1 done give min(3,1)=1.
        /// </summary>
        public static int GetNbAttemptPossible(PlayerModel playerModel, EventModel eventModel, uint missionId)
        {
            if (eventModel.currentConfig.completionLimit > 0)
            {
                int limit = 0;

                if (eventModel.currentConfig.tryLimit > 0)
                {
                    limit = System.Math.Min(eventModel.currentConfig.tryLimit - playerModel.missionIdToDailyTry[missionId], eventModel.currentConfig.completionLimit - playerModel.missionIdToDailyCompletion[missionId]);
                }
                else
                {
                    limit = eventModel.currentConfig.completionLimit - playerModel.missionIdToDailyCompletion[missionId];
                }

                return limit;
            }
            else
            {
                return eventModel.currentConfig.tryLimit - playerModel.missionIdToDailyTry[missionId];
            }
        }
    }
}
