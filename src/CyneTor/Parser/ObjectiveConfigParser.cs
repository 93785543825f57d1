/*
 * Loads daily objectives and achievements from one JSON text into a single id-to-config
 * dictionary, and records each kind's ids in its own list in row order. Both kinds read mostly the
 * same columns; achievements also read a next-achievement CRC, a starting flag and a type. Each
 * row is built inside its own try, so a bad row is logged and skipped without stopping the rest.
 * The dictionary is shared and achievements are parsed second, so an achievement whose id equals a
 * daily objective's id replaces it there.
 */
using System;
using System.Collections.Generic;

using Json.Parser;
using UnityEngine;

using CyneTor.Enum;
using CyneTor.Type;
using CyneTor.Helper;

namespace CyneTor.Parser {
	public class ObjectiveConfigParser {

		public ObjectiveConfigParser() {}

		public static void Parse(string jsonText, Dictionary<uint, AbstractObjectiveConfig> objectiveConfigs,
				List<uint> sortedDailyObjectiveIds, List<uint> sortedAchievementIds) {
			JSON jsonObject = JSON.CreateFromText(jsonText);

			ParseDailyObjectives(jsonObject, objectiveConfigs, sortedDailyObjectiveIds);
			ParseAchievements(jsonObject, objectiveConfigs, sortedAchievementIds);

		}

		// Daily objective
		private static readonly string OBJ_ID                        = "Obj_ID";
		// Achievements
		private static readonly string ACH_ID                        = "Ach_ID";
		// Shared by daily objectives and achievements
		private static readonly string LOOT_TABLE_ID                 = "Loot_Table_ID";
		private static readonly string LINK_ID                       = "Link_ID";
		private static readonly string NEXT_ACHIEVEMENT_ID           = "Next_Ach";

		/// <summary>
		/// Static initialisers run in declaration order. ACH_ID, OBJ_ID, LOOT_TABLE_ID, LINK_ID and
		/// NEXT_ACHIEVEMENT_ID must therefore stay above the CRC names derived from them; if moved
		/// below, they would still be null when GetCorrectColumnName runs.
		/// </summary>
		private static readonly string ACH_ID_CRC                    = ConfigHelper.GetCorrectColumnName(ACH_ID);
		private static readonly string OBJ_ID_CRC                    = ConfigHelper.GetCorrectColumnName(OBJ_ID);
		private static readonly string NAME                          = "Name";
		private static readonly string DESCRIPTION                   = "Desc";
		private static readonly string ICON                          = "Icon";
		private static readonly string QUANTITY                      = "Quantity";
		private static readonly string LOOT_TABLE_ID_CRC             = ConfigHelper.GetCorrectColumnName(LOOT_TABLE_ID);
		private static readonly string LINK_ID_CRC                   = ConfigHelper.GetCorrectColumnName(LINK_ID);
		private static readonly string LINK_PARAMETER                = "Link_Parameter";
		private static readonly string PLAYER_LEVEL_MIN              = "Player_Level_Min";
		private static readonly string PLAYER_LEVEL_MAX              = "Player_Level_Max";
		private static readonly string NEXT_ACHIEVEMENT_ID_CRC       = ConfigHelper.GetCorrectColumnName(NEXT_ACHIEVEMENT_ID);
		private static readonly string IS_STARTING_ACHIEVEMENT 		 = "Starting_Ach";
		private static readonly string ACHIEVEMENT_TYPE              = "Ach_Type";
		// Root
		private static readonly string DAILY_OBJECTIVE               = "Objective";
		private static readonly string ACHIEVEMENT                   = "Achievement";
		/// <summary>
		/// Appended to a tab prefix to form the list keys Objective_Define and Achievement_Define.
		/// </summary>
		private static readonly string ROOT                          = "_Define";

		private static void ParseDailyObjectives(JSON objectiveConfigJSON, Dictionary<uint, AbstractObjectiveConfig> result, List<uint> sortedIds) {
			var objectives = objectiveConfigJSON.ToJSONList(DAILY_OBJECTIVE + ROOT);
			for (int i = 0, count = objectives.Count; i < count; i++) {
				try {
				var objective = new DailyObjectiveConfig(
						objectives[i].ToUInt(OBJ_ID_CRC),
						objectives[i].ToString(OBJ_ID),
						objectives[i].ToString(NAME),
						objectives[i].ToString(DESCRIPTION),
						objectives[i].ToString(ICON),
						objectives[i].ToInt(QUANTITY),
						objectives[i].ToUInt(LOOT_TABLE_ID_CRC),
						objectives[i].ToUInt(LINK_ID_CRC),
						objectives[i].ToUInt(LINK_PARAMETER),
						objectives[i].ToInt(PLAYER_LEVEL_MIN),
						objectives[i].ToInt(PLAYER_LEVEL_MAX)
					);

				// The dictionary assignment replaces on a repeated id, while the list append keeps
				// every row, so the list follows row order.
				result[objective.id] = objective;
				sortedIds.Add(objective.id);
				}
				catch (Exception e) {
					UnityEngine.Debug.LogException(e);
				}
			}
		}

		private static void ParseAchievements(JSON objectiveConfigJSON, Dictionary<uint, AbstractObjectiveConfig> result, List<uint> sortedIds) {
			var objectives = objectiveConfigJSON.ToJSONList(ACHIEVEMENT + ROOT);
			for (int i = 0, count = objectives.Count; i < count; i++) {
				try {
				// Link_Parameter is optional here, and a row without it gets 0. The starting flag
				// counts as true only when its integer is 1. The type text is upper-cased before
				// Enum.Parse, so the column may use any case but AchievementTypeEnum names must be
				// upper case; an unknown name throws, and the row is logged and skipped.
				var achievementConfig = new AchievementConfig(
						objectives[i].ToUInt(ACH_ID_CRC),
						objectives[i].ToString(ACH_ID),
						objectives[i].ToString(NAME),
						objectives[i].ToString(DESCRIPTION),
						objectives[i].ToString(ICON),
						objectives[i].ToInt(QUANTITY),
						objectives[i].ToUInt(LOOT_TABLE_ID_CRC),
						objectives[i].ToUInt(LINK_ID_CRC),
						objectives[i].fields.ContainsKey(LINK_PARAMETER) ? objectives[i].ToUInt(LINK_PARAMETER) : 0,
						objectives[i].ToUInt(NEXT_ACHIEVEMENT_ID_CRC),
						objectives[i].ToInt(IS_STARTING_ACHIEVEMENT) == 1,
						(AchievementTypeEnum)System.Enum.Parse(typeof(AchievementTypeEnum), objectives[i].ToString(ACHIEVEMENT_TYPE).ToUpper())
					);

					result[achievementConfig.id] = achievementConfig;
					sortedIds.Add(achievementConfig.id);
				}
				catch (Exception e) {
					UnityEngine.Debug.LogException(e);
				}
			}
		}
	}
}
