/*
 * Holds weapon settings as plain data, plus two derived values: damage scaled by distance through
 * rangeCurve, and a range class chosen whenever maxRange is set.
 */
using System.Collections.Generic;
using UnityEngine;

using CyneTor.Enum;

namespace CyneTor.Type
{
    public class WeaponConfig
    {
        /// <summary>
        /// Upper range bound for each class; a maxRange above every bound still gets the last class
        /// enumerated.
        /// </summary>
        private static readonly Dictionary<WeaponRangeEnum, float> RANGE_TRESHOLDS = new Dictionary<WeaponRangeEnum, float>
        {
            {WeaponRangeEnum.SHORT, 10f },
            {WeaponRangeEnum.MEDIUM, 15f },
            {WeaponRangeEnum.LONG, 17f }
        };

        // COMMON WEAPON PROPERTIES
        public uint weaponId;
        public int magazineSize;
        public float reloadTime = 2.0f;
        public int criticalBulletsCount;
        public int criticalCooldown;
        public int weaponFxId;
        public bool canMoveWhileShoot = true;
        public float shootPerSecond;
        public string prefabPath = string.Empty;
        public string prefabLowPath = string.Empty;
        public AnimationCurve rangeCurve = new AnimationCurve();
        public AnimationCurve sqrtRangeCurve;
        public float armorPenetration = 0.05f;
        public float shootTime;

        // FLAT WEAPON PROPERTIES
        public float damage;
        public float shootingRate = 1.0f;

        private float _maxRange;
        public float maxRange
        {
            get { return _maxRange; }
            // This setter is the only place range is computed, so range keeps its default until
            // maxRange is assigned.
            set { _maxRange = value; ComputeRange(); }
        }

        private WeaponRangeEnum _range;
        public WeaponRangeEnum range
        {
            get { return _range; }
        }

        public float GetDamageFromDistance(float distance)
        {
            // Example: a damage of 40 with the curve at 0.5 for this distance gives 20.
            float sample = rangeCurve.Evaluate(distance);
            return damage * sample;
        }

        private void ComputeRange()
        {
            int iter = 0;
            foreach (KeyValuePair<WeaponRangeEnum, float> tresh in RANGE_TRESHOLDS)
            {
                // Takes the first class whose bound is at least maxRange, or else the last one
                // enumerated. Example, with entries in the listed order: 12 gives MEDIUM, and 30
                // passes all bounds and gets LONG.
                if (++iter >= RANGE_TRESHOLDS.Count || _maxRange <= tresh.Value)
                {
                    _range = tresh.Key;
                    break;
                }
            }
        }
    }
}
