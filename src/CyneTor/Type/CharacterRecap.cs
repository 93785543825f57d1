/*
 * Per-character battle statistics: kills, damage, healing, damage taken, crowd-control time, MVP
 * data and per-second rates, with the team defaulting to blue.
 */
using CyneTor.Helper;

namespace CyneTor.Type
{
	public class CharacterRecap
	{
		public SoldierConfig soldierConfig;

		public int kill;

		public float damage;
		public float heal;
		public float damageTaken;

		public bool isDead;
		public bool isMvp;

		public string teamName = TeamHelper.BLUE;

		public float ccAppliedDuration;

		public int mvpPoints;

		public float damagePerSecond;
		public float healPerSecond;
		public float damageTakenPerSecond;
	}
}
