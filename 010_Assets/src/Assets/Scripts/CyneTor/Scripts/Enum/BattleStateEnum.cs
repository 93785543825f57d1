namespace CyneTor.Enum
{
	public enum BattleStateEnum
	{
		OUT_OF_BATTLE,
		ARENA_SETUP,
		SOLDIER_SETUP,
		START_WAVE,
		BATTLE_RUNNING,
		END_WAVE,
		CLEAN_WAVE,
		BATTLE_END,
	}
}
