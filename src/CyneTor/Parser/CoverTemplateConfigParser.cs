/*
 * Parses cover templates from JSON text into CoverTemplateConfig objects keyed by template name.
 * Each template gets a name, a cover count and three index maps, all built by
 * ParseBlocIndexToIndexes. These map red and blue spawn indexes to cover indexes, and a cover
 * index to the cover indexes stored as its closest enemy covers. No exceptions are caught, so one
 * malformed template stops the whole parse.
 */
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Enum;
using UnityEngine;
using CyneTor.Type;

namespace CyneTor.Parser
{
	public static class CoverTemplateConfigParser
	{
		public static readonly string COVER_TEMPLATES = "coverTemplates";
		public static readonly string NAME = "name";
		public static readonly string RED_COVERS = "redCovers";
		public static readonly string BLUE_COVERS = "blueCovers";
		public static readonly string SPAWN_INDEX = "spawnIndex";
		public static readonly string COVER_INDEXES = "coverIndexes";
		public static readonly string COVER_COUNT = "coverCount";
		public static readonly string COVER_INDEX = "coverIndex";
		public static readonly string COVER_TARGETS = "coverTargets";

		public static void Parse(string data, Dictionary<string, CoverTemplateConfig> templateNameToCoverTemplateConfig)
		{
			JSON jSON = JSON.CreateFromText(data);
			List<JSON> templatesJSON = jSON.ToJSONList(COVER_TEMPLATES);
			for (int i=0; i<templatesJSON.Count; i++)
			{
				CoverTemplateConfig cfg = new CoverTemplateConfig();
				cfg.templateName = templatesJSON[i].ToString(NAME);
				cfg.coverCount = templatesJSON[i].ToInt(COVER_COUNT);

				ParseBlocIndexToIndexes(templatesJSON[i].ToJSONList(RED_COVERS), cfg.redSpawnIndexToCoverIndexes, SPAWN_INDEX, COVER_INDEXES);
				ParseBlocIndexToIndexes(templatesJSON[i].ToJSONList(BLUE_COVERS), cfg.blueSpawnIndexToCoverIndexes, SPAWN_INDEX, COVER_INDEXES);
				ParseBlocIndexToIndexes(templatesJSON[i].ToJSONList(COVER_TARGETS), cfg.coverIndexToClosestEnemyCoverIndexes, COVER_INDEX, COVER_INDEXES);

				// A repeated template name replaces the earlier template.
				templateNameToCoverTemplateConfig[cfg.templateName] = cfg;
			}
		}

		/// <summary>
		/// The key and value field names are passed in, so one routine serves both the spawn lists
		/// and the cover targets. For example, the entry {spawnIndex: 0, coverIndexes: [2, 5]} sets
		/// indexToIndexes[0] to [2, 5], and a repeated key overwrites the earlier list.
		/// </summary>
		private static void ParseBlocIndexToIndexes(List<JSON> listJSON, Dictionary<int, List<int>> indexToIndexes, string indexName, string indexesName)
		{
			for (int i=0; i<listJSON.Count; i++)
			{
				indexToIndexes[listJSON[i].ToInt(indexName)] = listJSON[i].ToIntList(indexesName);
			}
		}
	}
}
