/*
 * Loads numeric constants from JSON text into a dictionary keyed by each variable's CRC id.
 */
using System;
using System.Collections.Generic;
using Json.Parser;
using UnityEngine;
using CyneTor.Helper;

namespace CyneTor.Parser
{
	public class ConstantParser
	{
		public ConstantParser ()
		{
		}

		public static void Parse(string json, ref Dictionary<uint, float> idToConstant)
		{
			JSON jSON = JSON.CreateFromText (json);

			List<JSON> constantList = jSON.ToJSONList (ConstantHelper.CONSTANT_DEFINE);
			// An empty list leaves the existing constants untouched instead of clearing them.
			if (constantList.Count <= 0) {
				return;
			}
			idToConstant.Clear ();

			int count = constantList.Count;
			for (int i = 0; i < count; i++) {
				// Add throws on a repeated id and nothing catches it, so parsing stops with only
				// the entries before that id loaded.
				idToConstant.Add (constantList [i].ToUInt (ConstantHelper.VARIABLE_CRC), 
					constantList [i].ToFloat (ConstantHelper.VALUE));
			}
		}
	}
}
