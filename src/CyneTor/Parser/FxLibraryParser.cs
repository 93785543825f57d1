/*
 * Collects the path string of each FX library entry listed under a root key, FxLibraries by
 * default, from either JSON text or a JSON object that is already parsed.
 */
using System;
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.Parser
{
	public class FxLibraryParser
	{
		private static readonly string PATH = "path";
		private const string DEFAULT_ROOT = "FxLibraries";

		public FxLibraryParser()
		{
		}

		public static void Parse(string serializedFxLibraries, out List<string> paths, string root = DEFAULT_ROOT)
		{
			paths = null;
			
			JSON jSON = JSON.CreateFromText(serializedFxLibraries);

			// The text overload only parses; the JSON overload always creates the list.
			Parse(jSON, out paths, root);
		}

		public static void Parse(JSON fxLibrariesJSON, out List<string> paths, string root = DEFAULT_ROOT)
		{	
			paths = new List<string>();

			List<JSON> ls = fxLibrariesJSON.ToJSONList(root);
			int count = ls.Count;
			for (int i = 0; i < count; i++)
			{
				try
				{
                    // An entry whose path cannot be read is logged and skipped.
                    paths.Add(ls[i].ToString(PATH));
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
		}
	}
}
