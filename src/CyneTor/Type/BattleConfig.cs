/*
 * Describes one battle: its waves and per-soldier statuses as nested integer lists, plus name,
 * template scene and power. The full constructor derives isBossBattle from the statuses. The copy
 * constructor builds new lists, so the copy can be edited without touching the source.
 */
using System.Collections.Generic;
using CyneTor.Enum;

namespace CyneTor.Type
{
	public class BattleConfig
	{
		public bool isBossBattle;
		public int id = -1;
		public string name = string.Empty;
		public string templateSceneName = string.Empty;
		public int power;
		public List<List<int>> waves = new List<List<int>>();
		public List<List<int>> statuses = new List<List<int>>();

		public BattleConfig(int id)
		{
			this.id = id;
		}

		public BattleConfig(int id, string name, string templateSceneName, int power, List<List<int>> waves, List<List<int>> statuses)
		{
			this.id = id;
			this.name = name;
			this.templateSceneName = templateSceneName;
			this.waves = waves;
			this.statuses = statuses;
			this.power = power;

			// If any inner list holds the BOSS value, the flag is set and both loops stop at that
			// first match; otherwise it stays false.
			int sCount = statuses.Count;
			for (int i = 0; i < sCount; ++i)
			{
				int count = statuses[i].Count;
				for (int j = 0; j < count; ++j)
				{
					if (statuses[i][j] == (int)Enum.SoldierStatusEnum.BOSS)
					{
						isBossBattle = true;
						break;
					}
				}

				if (isBossBattle)
				{
					break;
				}
			}
		}

		public BattleConfig(BattleConfig other)
		{
			this.id = other.id;
			this.name = other.name;
			this.power = other.power;
			this.templateSceneName = other.templateSceneName;
			this.isBossBattle = other.isBossBattle;

			this.waves = new List<List<int>>();
			this.statuses = new List<List<int>>();

			// Statuses are copied with the same indices as waves, so each statuses list must be at
			// least as long as its wave. Status lists beyond the wave count are not copied.
			int waveCount = other.waves.Count;
			for (int i = 0; i < waveCount; ++i)
			{
				this.waves.Add(new List<int>());
				this.statuses.Add(new List<int>());

				int count = other.waves[i].Count;
				for (int j = 0; j < count; ++j)
				{
					this.waves[i].Add(other.waves[i][j]);
					this.statuses[i].Add(other.statuses[i][j]);
				}
			}
		}
	}
}
