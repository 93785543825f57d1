/*
 * Groups cover entries by cover type, where each entry holds a type and a path.
 */
using System;
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Type;
using UnityEngine;
using CyneTor.Enum;

namespace CyneTor.Parser
{
	public class CoverParser
	{
		public static readonly string KEY_TYPE = "type";
		public static readonly string KEY_PATH = "path";

		public CoverParser ()
		{
		}
		
		public static Dictionary<CoverEnum, List<CoverConfig>> Parse(List<JSON> jsons)
		{
			Dictionary<CoverEnum, List<CoverConfig>> map = new Dictionary<CoverEnum, List<CoverConfig>> ();
			// A null input gives an empty map.
			if (jsons != null) {
				int count = jsons.Count;
				for (int i = 0; i < count; i++) {
					try {
						int rawType = jsons [i].ToInt (KEY_TYPE);

						// The raw integer is cast to CoverEnum without a range check, and an entry
						// that throws is logged and skipped. Types 1, 2, 1 in that order give two
						// lists: the first and third entries under 1, and the second under 2.
						CoverConfig config = new CoverConfig ((CoverEnum)rawType, jsons [i].ToString (KEY_PATH));

						if (map.ContainsKey (config.type)) {
							map [config.type].Add (config);
						} else {
							map[config.type] = new List<CoverConfig> () {config};
						}
					} catch (Exception exception) {
						Debug.LogException (exception);
					}
				}
			}
			return map;
		}
	}
}
