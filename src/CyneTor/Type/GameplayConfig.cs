/*
 * Holds shared gameplay constants: a rank offset, the alpha used for locked elements, an ability
 * priority and three ability category colors, each fully opaque.
 */
using UnityEngine;

namespace CyneTor.Type
{
    public static class GameplayConfig
    {
        public static readonly int SOLDIER_RANK_OFFSET        = 0;

        public static readonly float ALPHA_LEVEL_LOCKED         = 0.4f;

        public static readonly int ABILITY_PRIORITY = 5;
        public static readonly Color32 ABILITY_COLOR_OFFENSIVE = new Color32(0xe5, 0x3e, 0x40, 255);
	    public static readonly Color32 ABILITY_COLOR_DEFENSIVE = new Color32(0x22, 0x84, 0xe5, 255);
	    public static readonly Color32 ABILITY_COLOR_HEAL      = new Color32(0x00, 0xff, 0x57, 255);


    }
}
