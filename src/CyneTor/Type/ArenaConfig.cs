/*
 * Plain data for one arena: id, name, scene name, render settings and cover configurations grouped
 * by cover kind. The constructor stores the given dictionary reference in place of the default
 * empty one.
 */
using CyneTor.Enum;
using CyneTor.Type.Rendering;
using System.Collections.Generic;

namespace CyneTor.Type
{
	public class ArenaConfig
	{
		public int id;
		public string name = string.Empty;
		public string scene = string.Empty;
		public RenderSettings settings;
		public Dictionary<CoverEnum, List<CoverConfig>> coverConfigs = new Dictionary<CoverEnum, List<CoverConfig>>();

		public ArenaConfig(int id, string name, string scene, RenderSettings settings, Dictionary<CoverEnum, List<CoverConfig>> coverConfigs)
		{
			this.id = id;
			this.name = name;
			this.scene = scene;
			this.settings = settings;
			this.coverConfigs = coverConfigs;
		}
	}
}
