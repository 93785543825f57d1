/*
 * Copies one soldier's stat block from JSON into a new Stat, reading each float through the key
 * constant Stat defines for that field, and then copying the per-rank list. No exceptions are
 * caught, so a failing read goes to the caller; from SoldierConfigParser, that drops the soldier.
 */
using Json.Parser;
using CyneTor.Type;

namespace CyneTor.Parser
{
    public class SoldierStatParser
    {
        public SoldierStatParser()
        {
        }

        static public Stat Parse(JSON json)
        {
            var stat = new Stat();
            stat.psOffenseBase = json.ToFloat(Stat.PS_OFFENSE_BASE);
            stat.psOffenseLvlInc = json.ToFloat(Stat.PS_OFFENSE_LVL_INC);
            stat.psOffenseGradeModInc = json.ToFloat(Stat.PS_OFFENSE_GRADE_MOD_INC);

            stat.bsDmgBase = json.ToFloat(Stat.BS_DMG_BASE);
            stat.bsDmgMod = json.ToFloat(Stat.BS_DMG_MOD);
            stat.bsCritBonusBase = json.ToFloat(Stat.BS_CRIT_BONUS_BASE);
            stat.bsCritBonusMod = json.ToFloat(Stat.BS_CRIT_BONUS_MOD);

            stat.psDefenseBase = json.ToFloat(Stat.PS_DEFENSE_BASE);
            stat.psDefenseLvlInc = json.ToFloat(Stat.PS_DEFENSE_LVL_INC);
            stat.psDefenseGradeModInc = json.ToFloat(Stat.PS_DEFENSE_GRADE_MOD_INC);

            stat.bsArmorBase = json.ToFloat(Stat.BS_ARMOR_BASE);
            stat.bsArmorMod = json.ToFloat(Stat.BS_ARMOR_MOD);
            stat.bsHpBase = json.ToFloat(Stat.BS_HP_BASE);
            stat.bsHpMod = json.ToFloat(Stat.BS_HP_MOD);
            stat.bsSkillArmorBase = json.ToFloat(Stat.BS_SKILL_ARMOR_BASE);
            stat.bsSkillArmorMod = json.ToFloat(Stat.BS_SKILL_ARMOR_MOD);

            stat.psSpecialBase = json.ToFloat(Stat.PS_SPECIAL_BASE);
            stat.psSpecialLvlInc = json.ToFloat(Stat.PS_SPECIAL_LVL_INC);
            stat.psSpecialGradeModInc = json.ToFloat(Stat.PS_SPECIAL_GRADE_MOD_INC);

            stat.bsSkillDmgBase = json.ToFloat(Stat.BS_SKILL_DMG_BASE);
            stat.bsSkillDmgMod = json.ToFloat(Stat.BS_SKILL_DMG_MOD);
            stat.bsCritChanceBase = json.ToFloat(Stat.BS_CRIT_CHANCE_BASE);
            stat.bsCritChanceMod = json.ToFloat(Stat.BS_CRIT_CHANCE_MOD);
            stat.bsCooldownBase = json.ToFloat(Stat.BS_COOLDOWN_BASE);
            stat.bsCooldownMod = json.ToFloat(Stat.BS_COOLDOWN_MOD);
            stat.bsTenacityBase = json.ToFloat(Stat.BS_TENACITY_BASE);
            stat.bsTenacityMod = json.ToFloat(Stat.BS_TENACITY_MOD);
            stat.bsPotencyBase = json.ToFloat(Stat.BS_POTENCY_BASE);
            stat.bsPotencyMod = json.ToFloat(Stat.BS_POTENCY_MOD);
            stat.threat = json.ToFloat(Stat.THREAT);

            // Rank values are written by index into the psRanks collection Stat already holds; a
            // JSON list longer than that collection throws, and a shorter one leaves the remaining
            // entries as Stat set them.
            var psRanks = json.ToFloatList(Stat.PS_RANKS);
            int length = psRanks.Count;
            for (int i = 0; i < length; ++i)
            {
                stat.psRanks[i] = psRanks[i];
            }

            return stat;
        }
    }
}
