/*
 * Names the weapon config sections and fields, fixes numeric ids for six weapon families, and
 * converts between a five-number list and a four-key range curve. GetAnimationCurvePoints reads
 * back the list that GetAnimationCurve was built from, but not maxRange.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.Helper
{
    public static class WeaponConfigHelper
    {
        public static readonly string WEAPON_DEFINE_ROOT = "Weapon_Define";
        public static readonly string WEAPON_STAT_ROOT = "Weapon_Stat_Calc";
        public static readonly string WS_KEY = "Weapon_Key_CRC";
        public static readonly string WS_KEY_REFERENCE = "Weapon_Key";
        public static readonly string WS_NAME = "Name";
        public static readonly string WS_WEAPON_DMG = "Ws_Weapon_Dmg";
        public static readonly string WS_ROF = "Ws_ROF";
        public static readonly string WS_AMMO = "Ws_Ammo";
        public static readonly string WS_RELOAD = "Ws_Reload";
        public static readonly string WS_CRIT_BULLETS_COUNT = "Ws_Crit_Bulls";
        public static readonly string WS_CRIT_COOLDOWN = "Ws_Crit_Cd";

        public static readonly string RANGE = "range";
        public static readonly string MAX_RANGE = "maxRange";
        public static readonly string PREFAB_PATH = "prefabPath";
        public static readonly string PREFAB_LOW_PATH = "prefabLowPath";
        public static readonly string WEAPON_FX_ID = "weaponFxId";

        /// <summary>
        /// These ids are const, unlike the strings above, so they can serve as switch case labels.
        /// </summary>
        public const uint SNIPER_ID = 844630972;
        public const uint SMG_ID = 3749973106;
        public const uint SG_ID = 1920085262;
        public const uint PISTOL_ID = 1779200635;
        public const uint AR_ID = 3218560014;
        public const uint LMG_ID = 755285052;

        public static AnimationCurve GetAnimationCurve(List<float> values, float maxRange)
        {
            List<Keyframe> keyframes = new List<Keyframe>();
            // The keys are (0, v0), (v1, v2), (v3, 1) and (maxRange, v4), so the curve always
            // passes through 1 at time v3. Example: [0.5, 10, 0.8, 20, 0.3] with maxRange 40 gives
            // keys at times 0, 10, 20 and 40. The list needs at least five elements.
            keyframes.Add(new Keyframe(0, values[0]));
            keyframes.Add(new Keyframe(values[1], values[2]));
            keyframes.Add(new Keyframe(values[3], 1));
            keyframes.Add(new Keyframe(maxRange, values[4]));
            AnimationCurve curve = new AnimationCurve(keyframes.ToArray());

            return curve;
        }

        public static AnimationCurve GetSqrtAnimationCurve(List<float> values, float maxRange)
        {
            List<Keyframe> keyframes = new List<Keyframe>();

            keyframes.Add(new Keyframe(0, values[0]));
            // Squares every time and every value except v0 and the fixed 1, so the curve is meant
            // to be evaluated with a squared distance. The example list gives keys at times 0,
            // 100, 400 and 1600.
            keyframes.Add(new Keyframe(values[1] * values[1], values[2] * values[2]));
            keyframes.Add(new Keyframe(values[3] * values[3], 1));
            keyframes.Add(new Keyframe(maxRange * maxRange, values[4] * values[4]));

            AnimationCurve curve = new AnimationCurve(keyframes.ToArray());
            return curve;
        }
        
        public static List<float> GetAnimationCurvePoints(AnimationCurve rangeCurve)
        {
            // Reads keys by index and needs four of them. Applied to a squared curve, it returns
            // squared numbers, not the list the curve was built from.
            return new List<float>()
            {
                rangeCurve.keys[0].value, rangeCurve.keys[1].time, rangeCurve.keys[1].value,
                rangeCurve.keys[2].time,
                rangeCurve.keys[3].value
            };
        }
    }
}
