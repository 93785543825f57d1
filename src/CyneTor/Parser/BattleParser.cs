/*
 * Builds BattleConfig objects from the battles array in JSON text and adds them to the caller's
 * dictionary by id, with spawn data filled in by WaveParser.
 */
using System;
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;
using CyneTor.Helper;

namespace CyneTor.Parser
{
	public class BattleParser
	{
		public BattleParser ()
		{
		}

		public static void Parse(string json, ref Dictionary<int, BattleConfig> idToBattle)
		{
			JSON jSON = JSON.CreateFromText (json);
			List<JSON> battleList = jSON.ToJSONList (BattleConfigHelper.ROOT);

			int count = battleList.Count;
			for (int i = 0; i < count; i++) {
				try {
					// Each battle gets fresh lists, which WaveParser.ParseWaves fills with spawn
					// point indexes and the matching NPC types before the config is built.
					List<List<int>> spawnPointsIndexes = new List<List<int>>();
					List<List<int>> spawnPointsNpcTypes = new List<List<int>>();
					WaveParser.ParseWaves (battleList [i].ToJSONList (BattleConfigHelper.WAVES),ref spawnPointsIndexes,ref spawnPointsNpcTypes);
					BattleConfig config = new BattleConfig (
						battleList [i].ToInt (BattleConfigHelper.ID),
						battleList [i].ToString (BattleConfigHelper.NAME),
						battleList [i].ToString (BattleConfigHelper.TEMPLATE_SCENE_NAME),
						battleList [i].ToInt (BattleConfigHelper.POWER),
						spawnPointsIndexes,
						spawnPointsNpcTypes);
					// Add throws on a duplicate id and the catch logs it, so the first battle with
					// an id is kept and later ones are dropped.
					idToBattle.Add (config.id, config);
				} catch (Exception exception) {
					Debug.LogException (exception);
				}
			}
		}
	}
}
