/*
 * Builds WeaponConfig objects from serialized weapon rows, logging and skipping any row that
 * throws; a null list gives an empty result. ParseWeapon always reads the core firing stats. When
 * fully is set, as Parse always sets it, it also reads prefab paths, range and effect id, and
 * builds two range curves from the range samples and the maximum range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using Json;
using Json.Parser;

namespace CyneTor.Parser
{
  public static class WeaponConfigParser
  {
    public static List<WeaponConfig> Parse(List<JSON> serializedWeapons)
    {
      List<WeaponConfig> weaponConfigs = new List<WeaponConfig>();

      if (serializedWeapons != null)
      {
        for (int i = 0, len = serializedWeapons.Count; i < len; i++)
        {
          try
          {
            WeaponConfig weaponConfig = ParseWeapon(serializedWeapons[i], true);
            weaponConfigs.Add(weaponConfig);
          }
          catch (System.Exception exception)
          {
            Debug.LogException(exception);
          }
        }
      }

      return weaponConfigs;
    }

    private static WeaponConfig ParseWeapon(JSON json, bool fully)
    {
      WeaponConfig weaponConfig = new WeaponConfig();
      weaponConfig.weaponId = json.ToUInt(WeaponConfigHelper.WS_KEY);
      weaponConfig.damage = json.ToFloat(WeaponConfigHelper.WS_WEAPON_DMG);
      weaponConfig.magazineSize = json.ToInt(WeaponConfigHelper.WS_AMMO);
      weaponConfig.reloadTime = json.ToFloat(WeaponConfigHelper.WS_RELOAD);
      weaponConfig.criticalCooldown = json.ToInt(WeaponConfigHelper.WS_CRIT_COOLDOWN);
      weaponConfig.shootPerSecond = json.ToFloat(WeaponConfigHelper.WS_ROF);
      weaponConfig.criticalBulletsCount = json.ToInt(WeaponConfigHelper.WS_CRIT_BULLETS_COUNT);
      // Seconds between shots: 4 shots per second gives 0.25 s. A rate of 0 gives positive
      // infinity rather than an exception, because this is float division.
      weaponConfig.shootTime = 1f / weaponConfig.shootPerSecond;

      if (fully)
      {
        weaponConfig.prefabPath = json.ToString(WeaponConfigHelper.PREFAB_PATH);
        weaponConfig.prefabLowPath = json.ToString(WeaponConfigHelper.PREFAB_LOW_PATH);
        weaponConfig.maxRange = json.ToFloat(WeaponConfigHelper.MAX_RANGE);
        weaponConfig.weaponFxId = json.ToInt(WeaponConfigHelper.WEAPON_FX_ID);
        List<float> range = json.ToFloatList(WeaponConfigHelper.RANGE);
        // Both curves are built from the same sampled range list and maxRange, so maxRange must be
        // read before this line.
        weaponConfig.rangeCurve = WeaponConfigHelper.GetAnimationCurve(range, weaponConfig.maxRange);
        weaponConfig.sqrtRangeCurve = WeaponConfigHelper.GetSqrtAnimationCurve(range, weaponConfig.maxRange);
      }

      return weaponConfig;
    }
  }
}
