/*
 * Parses the boundaries array from JSON text into Boundary objects, each made of a min, a max and
 * a value.
 */
using System;
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.Parser
{
	public class BoundaryParser
	{
		private static readonly string ROOT = "boundaries";
		private static readonly string MIN = "min";
		private static readonly string MAX = "max";
		private static readonly string VALUE = "value";

		public BoundaryParser()
		{
		}

		public static void Parse(string serializedBoundaries, out List<Boundary> boundaries)
		{
			// Assigned before the empty check, so callers always get a list, which is empty for
			// null or empty input.
			boundaries = new List<Boundary>();

			if (string.IsNullOrEmpty(serializedBoundaries))
			{
				return;
			}
						
			JSON jSON = JSON.CreateFromText(serializedBoundaries);
			List<JSON> ls = jSON.ToJSONList(ROOT);

			int count = ls.Count;
			for (int i = 0; i < count; i++)
			{
				// Fields are read raw and converted with Convert.ToInt32; if a conversion throws,
				// that entry is logged and skipped and the rest are still parsed.
				try
				{
                    // Add a boundary with the correrct min, max and values
                    boundaries.Add(new Boundary(Convert.ToInt32(ls[i][MIN]), Convert.ToInt32(ls[i][MAX]), Convert.ToInt32(ls[i][VALUE])));
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
		}
	}
}
