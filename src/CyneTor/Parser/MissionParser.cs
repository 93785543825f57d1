/*
 * Reads mission rows from a JSON text into MissionConfig objects and appends them to the caller's
 * list in row order. Battle, arena and scripted soldier names are converted to ids through their
 * helpers while each row is read. A row that throws anywhere is logged and skipped, and the
 * remaining rows still load.
 */
using System;
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Parser {
	public class MissionParser {

		public MissionParser() {}

		public static void Parse(string json, List<MissionConfig> missions) {
			JSON jsonObject = JSON.CreateFromText(json);
			List<JSON> missionJSONs = jsonObject.ToJSONList(CampaignHelper.MISSIONS_ROOT);
			for (int i = 0, count = missionJSONs.Count; i < count; i++) {
				// The try covers both construction and the Add, so a failed row never leaves a
				// partly built mission in the list.
				try {
					MissionConfig mission = new MissionConfig(missionJSONs[i].ToUInt(CampaignHelper.MISSION_ID),
																missionJSONs[i].ToUInt(CampaignHelper.INDEX),
																missionJSONs[i].ToUInt(CampaignHelper.CHAPTER),
																missionJSONs[i].ToString(CampaignHelper.MISSION_NAME),
																BattleConfigHelper.ConvertNameReferenceToId(missionJSONs[i].ToString(CampaignHelper.BATTLE_ID)),
																ArenaConfigHelper.ConvertNameReferenceToId(missionJSONs[i].ToString(CampaignHelper.ENVIRONMENT)),
																missionJSONs[i].ToFloat(CampaignHelper.MISSION_TIMER),
																missionJSONs[i].ToFloat(CampaignHelper.MISSION_OBJECTIVE_TIMER_VALUE),
																missionJSONs[i].ToBoolean(CampaignHelper.SURPRISE_WAVE),
																missionJSONs[i].ToInt(CampaignHelper.PRICE),
																missionJSONs[i].ToInt(CampaignHelper.SIMULATION_PRICE),
																missionJSONs[i].ToUInt(CampaignHelper.MISSION_REWARD),
																SoldierLoadoutConfigHelper.ConvertNameReferenceToId(missionJSONs[i].ToString(CampaignHelper.SCRIPTED_SOLDIER))
															   );

				// These two reference strings are not constructor parameters, so they are set
				// after construction.
				mission.rewardReferenceId = missionJSONs[i].ToString(CampaignHelper.MISSION_REWARD_REFERENCE);
				mission.referenceId = missionJSONs[i].ToString(CampaignHelper.MISSION_ID_REFERENCE);
				missions.Add(mission);
				}
				catch (Exception e) {
					UnityEngine.Debug.LogException(e);
				}
			}
		}
	}
}
