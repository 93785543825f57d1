/*
 * Builds ArenaConfig objects from the arenas array in JSON text and stores them in the caller's
 * dictionary by arena id. Render settings are handed to RenderSettingsParser and covers to
 * CoverParser.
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
	public class ArenaParser
	{
		public ArenaParser ()
		{
		}

		public static void Parse(string json, Dictionary<int, ArenaConfig> arenaConfigs)
		{
			JSON jSON = JSON.CreateFromText (json);
			List<JSON> arenaList = jSON.ToJSONList (ArenaConfigHelper.ROOT);

			int count = arenaList.Count;
			for (int i = 0; i < count; i++) {
				try {
					// Render settings are optional, and the config gets null when the key is
					// absent. An entry that throws is logged and skipped.
					ArenaConfig arenaConfig = new ArenaConfig (
						                          arenaList [i].ToInt (ArenaConfigHelper.KEY_ID),
						                          arenaList [i].ToString (ArenaConfigHelper.KEY_NAME),
						                          arenaList [i].ToString (ArenaConfigHelper.KEY_SCENE),
												  arenaList [i].fields.ContainsKey (ArenaConfigHelper.KEY_RENDER_SETTINGS) ? RenderSettingsParser.Parse (arenaList [i].ToJSON (ArenaConfigHelper.KEY_RENDER_SETTINGS)) : null,
						                          CoverParser.Parse (arenaList [i].ToJSONList (ArenaConfigHelper.KEY_COVERS)));
					// Uses indexer assignment, so a later arena with the same id replaces the
					// earlier one.
					arenaConfigs [arenaConfig.id] = arenaConfig;
				} catch (Exception exception) {
					Debug.LogException (exception);
				}
			}
		}
	}
}
