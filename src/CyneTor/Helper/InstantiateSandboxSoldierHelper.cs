/*
 * Builds standalone soldier GameObjects from parsed configuration data. A caller first gets a
 * SoldierConfig from GetSoldierConfigFromPrefabPath and a weapon-effects table from
 * GetWeaponFxConfig, both read from JSON text assets under Resources, and then passes them to
 * Spawn. Spawn instantiates the soldier's low prefab and fills a SoldierProgression and a Stat for
 * it. It then hands those, together with a weapon instance, a collider and a hidden selection
 * marker, to the components on the new object.
 */
using System;
using System.Collections.Generic;
using CyneTor.AI.PostInitController;
using CyneTor.Parser;
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Type;
using CyneTor.Model;
using Fentanor.AI.Controller;

namespace CyneTor.Helper
{
    public static class InstantiateSandboxSoldierHelper
    {
        /// <summary>
        /// Defaults for Spawn's optional progression parameters. They are const because C# optional
        /// parameter defaults must be compile-time constants.
        /// </summary>
        private const int DEFAULT_SOLDIER_LEVEL = 6;
        private const int DEFAULT_SOLDIER_RANK = 2;
        private const int DEFAULT_SOLDIER_GEAR_LEVEL = 0;
        private const bool DEFAULT_SOLDIER_EQUIPPED = true;
        
        /// <summary>
        /// Needs at least one entry in soldierConfig.weapons, and the first weapon's weaponFxId
        /// must be a key in weaponFxConfigs, or the indexer throws KeyNotFoundException. The prefab
        /// must carry AgentController, SoldierPostAgentCreationController and
        /// SoldierFeedbackAgentCreationController, because their results are used without null
        /// checks.
        /// </summary>
        public static GameObject Spawn(SoldierConfig soldierConfig, string team, Vector3 position, Dictionary<int, WeaponFxConfig> weaponFxConfigs, int soldierLevel = DEFAULT_SOLDIER_LEVEL, int soldierRank = DEFAULT_SOLDIER_RANK, int gearLevel = DEFAULT_SOLDIER_GEAR_LEVEL, bool slotEquipped = DEFAULT_SOLDIER_EQUIPPED)
        {
            var goPrefab = Resources.Load<GameObject>(soldierConfig.prefabLowPath);
            var goIntance = UnityEngine.Object.Instantiate(goPrefab, position, Quaternion.identity);
            // Only the first weapon is used. The same index-0 entry supplies both the weapon
            // prefab and the effects lookup further down.
            var weaponConfig = soldierConfig.weapons[0];
        
            var agentController = goIntance.GetComponent<AgentController>();
            var postAgentController = goIntance.GetComponent<SoldierPostAgentCreationController>(); 
            var sandboxSoldierController = goIntance.AddComponent<StandaloneSoldierAgentCreationController>();
            var feedbackController = goIntance.GetComponent<SoldierFeedbackAgentCreationController>();
            
            // An ordinal string comparison. Only a team equal to TeamHelper.BLUE gets index 1, and
            // any other string, including null, gets 2.
            agentController.teamIndex = ((team == TeamHelper.BLUE) ? 1 : 2);
            var progression = new SoldierProgression(soldierConfig);
            var calculatedStat = new Stat(soldierConfig.rawStat);
            
            #region Assign Events parameter
            progression.soldierLevel = soldierLevel;
            progression.rank = soldierRank;
            progression.gearLevel = gearLevel;
            if (slotEquipped)
            {
                // Sets the low MOD_SLOT_COUNT + 1 bits. For example, if MOD_SLOT_COUNT were 3,
                // then (1 << 4) - 1 = 15, which is binary 1111. When slotEquipped is false, the
                // field keeps whatever SoldierProgression's constructor gave it.
                progression.slotEquipped = (1 << (SoldiersModel.MOD_SLOT_COUNT + 1)) - 1;
            }
            progression.selectedWeaponIndex = 0;
 
            // Runs after level, rank, gear and slots are assigned, so that the stat update sees
            // the requested values rather than the constructor's.
            progression.UpdateStat(calculatedStat, soldierConfig, null);
            #endregion
            
            postAgentController.soldierConfig = soldierConfig;
            postAgentController.archetypePath = "Archetype/Standalone/StandaloneArchetype";
            postAgentController.soldierProgression = progression;
            postAgentController.soldierCalculatedStat = calculatedStat;

            postAgentController.fxHaloEnable = true;
            
            Transform handTransform = null;
            
            // Linear ordinal search for the "Hand_R" anchor. If no label matches, handTransform
            // stays null when the weapon is instantiated.
            for (int i = 0; i < agentController.interactor.anchorLabels.Count; ++i)
            {
                if (String.CompareOrdinal(agentController.interactor.anchorLabels[i], "Hand_R") == 0)
                {
                    handTransform = agentController.interactor.anchors[i];
                    break;
                }
            }
            
            // Assign weapon. temporarily assign same and only weapon
            GameObject weaponInstance = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(soldierConfig.weapons[0].prefabLowPath), handTransform);
            postAgentController.weaponSmartObjectController = weaponInstance.GetComponent<SmartObjectController>();
            postAgentController.weapon = weaponConfig;
            postAgentController.weaponFx = weaponFxConfigs[weaponConfig.weaponFxId];
            
            // A 1 x 2 x 1 box whose centre is raised 1 unit and pushed 0.2 forward in local space.
            var collider = goIntance.AddComponent<BoxCollider>();
            collider.size = new Vector3(1, 2, 1);
            collider.center = new Vector3(0, 1, 0.2f);

            // The marker is parented to the soldier and tilted 270 degrees on X. The position
            // argument is in world space, so localPosition is reset to zero afterwards to pin the
            // marker to the soldier's origin. It starts inactive.
            var selectedMarkerInstance = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/StandaloneSelectedSoldierMarker"), Vector3.zero, Quaternion.Euler(270, 0, 0), goIntance.transform);
            selectedMarkerInstance.name = "SELECTED_MARKER";
            selectedMarkerInstance.SetActive(false);
            selectedMarkerInstance.transform.localPosition = Vector3.zero;
            
            sandboxSoldierController.soldierCollider = collider;
            sandboxSoldierController.selectedMarker = selectedMarkerInstance;
            sandboxSoldierController.soldierConfig = soldierConfig;
            // Keeps the config's own archetype path, because postAgentController.archetypePath was
            // overwritten with the standalone path above.
            sandboxSoldierController.originalArchetypePath = soldierConfig.archetypePath;
            
            // Uses the sprite of the first ACTIVE ability. If there is none,
            // characterAbilitySprite is left as the prefab had it.
            for (int i = 0, size = soldierConfig.abilityConfigs.Count; i < size; ++i)
            {
                if (soldierConfig.abilityConfigs[i].mode == AbilityModeEnum.ACTIVE)
                {
                    feedbackController.characterAbilitySprite = Resources.Load<Sprite>(soldierConfig.abilityConfigs[i].spritePath);
                    break;
                }
            }
            
            return goIntance;
        }
        
        /// <summary>
        /// Reloads and reparses the whole soldier JSON on every call. It returns the first config
        /// whose prefabLowPath matches resourcePath ordinally, or null if none does. If two configs
        /// share a path, which one is returned depends on dictionary enumeration.
        /// </summary>
        public static SoldierConfig GetSoldierConfigFromPrefabPath(string resourcePath)
        {
            SoldierConfig soldierConfig = null;
            
            var soldierConfigJson = Resources.Load<TextAsset>("JSON/Config/SoldiersConfig").text;
            Dictionary<uint, SoldierConfig> soldierConfigs = new Dictionary<uint, SoldierConfig>();
            SoldierConfigParser.Parse(soldierConfigJson, soldierConfigs);

            foreach (var soldier in soldierConfigs.Values)
            {
                if (String.CompareOrdinal(resourcePath, soldier.prefabLowPath) == 0)
                {
                    soldierConfig = soldier;
                    break;
                }
            }

            return soldierConfig;
        }
        
        /// <summary>
        /// Returns a new dictionary on each call, keyed by whatever int ids WeaponFxConfigParser
        /// writes. Spawn indexes it by weaponFxId.
        /// </summary>
        public static Dictionary<int, WeaponFxConfig> GetWeaponFxConfig()
        {
            Dictionary<int, WeaponFxConfig> weaponFxConfigs = new Dictionary<int, WeaponFxConfig>();
            
            var weaponFxConfigJson = Resources.Load<TextAsset>("JSON/Config/WeaponFxsConfig").text;
            WeaponFxConfigParser.Parse(weaponFxConfigJson, weaponFxConfigs);

            return weaponFxConfigs;
        }
    }
}
