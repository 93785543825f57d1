/*
 * Reads animator layer data from JSON text into AnimatorInfo, giving each layer parallel lists of
 * state full-name paths and their path hashes. Nothing here catches exceptions, so one malformed
 * layer stops the whole parse.
 */
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Type;
using Json.Parser;
using CyneTor.Helper;

namespace CyneTor.Parser
{
	public static class AnimatorInfoParser
	{
		public const string FULL_NAME_PATHS = "fullNamePaths";
		public const string FULL_PATH_HASHS = "fullPathHashs";
		

		public static AnimatorInfo Parse(string data)
		{
			JSON json = JSON.CreateFromText(data);
			AnimatorInfo animatorInfo = new AnimatorInfo();
			JSON fullNamePathJson = json.ToJSON (FULL_NAME_PATHS);
			JSON fullPathHashJson = json.ToJSON (FULL_PATH_HASHS);

			// The layer count is the number of fields in fullNamePaths, and layers are looked up
			// by the keys "0", "1" and so on; with two fields, the keys "0" and "1" are read.
			int count = fullNamePathJson.fields.Count;
			for (int layerIndex = 0; layerIndex < count; layerIndex++) {
				animatorInfo.fullNamePaths[layerIndex] = new List<string>();
				animatorInfo.fullPathHashs[layerIndex] = new List<int>();

				List<string> fullNamePaths = fullNamePathJson.ToStringList(layerIndex.ToString());
				List<int> fullPathHashs = fullPathHashJson.ToIntList(layerIndex.ToString());

				int count2 = fullNamePaths.Count;
				// Pairs the i-th hash with the i-th name. The loop runs over the names, so each
				// layer's hash list needs at least as many entries.
				for (int stateIndex = 0; stateIndex < count2; stateIndex++) {
					animatorInfo.fullPathHashs[layerIndex].Add(fullPathHashs[stateIndex]);
					animatorInfo.fullNamePaths[layerIndex].Add(fullNamePaths[stateIndex]);
				}
			}
			return animatorInfo;
		}
	}
}
