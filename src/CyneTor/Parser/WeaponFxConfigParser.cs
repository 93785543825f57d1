/*
 * Reads weapon effect rows from JSON text into a caller-owned map keyed by effect id. It does
 * nothing when the root list is absent, and it logs and skips any row that fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Helper;
using CyneTor.Type;
using Json;
using Json.Parser;

namespace CyneTor.Parser
{
  public static class WeaponFxConfigParser
  {
    public static void Parse(string json, Dictionary<int, WeaponFxConfig> weaponFamilyToWeaponFxConfig)
    {
      JSON root = JSON.CreateFromText(json);
      List<JSON> serializedWeaponFxs = root.ToJSONList(WeaponFxConfigHelper.ROOT);

      if (serializedWeaponFxs != null)
      {
        for (int i = 0, len = serializedWeaponFxs.Count; i < len; i++)
        {
          try
          {
            WeaponFxConfig weaponFxConfig = new WeaponFxConfig();
            weaponFxConfig.id = serializedWeaponFxs[i].ToInt(WeaponFxConfigHelper.ID);
            weaponFxConfig.accuracy = serializedWeaponFxs[i].ToFloat(WeaponFxConfigHelper.ACCURACY);
            weaponFxConfig.bulletCount = serializedWeaponFxs[i].ToInt(WeaponFxConfigHelper.BULLET_COUNT);
            weaponFxConfig.bulletSpeed = serializedWeaponFxs[i].ToFloat(WeaponFxConfigHelper.BULLET_SPEED);
            weaponFxConfig.bulletPrefabPath = serializedWeaponFxs[i].ToString(WeaponFxConfigHelper.BULLET_PREFAB_PATH);
            weaponFxConfig.muzzleFlashPrefabPath = serializedWeaponFxs[i].ToString(WeaponFxConfigHelper.MUZZLEFLASH_PREFAB_PATH);
            // Add throws on an id already in the map, and the catch logs it. The first entry
            // therefore wins, and duplicates do not overwrite it, including ones from an earlier
            // call with the same map.
            weaponFamilyToWeaponFxConfig.Add(weaponFxConfig.id, weaponFxConfig);
          }
          catch (System.Exception exception)
          {
            Debug.LogException(exception);
          }
        }
      }

    }
  }
}
