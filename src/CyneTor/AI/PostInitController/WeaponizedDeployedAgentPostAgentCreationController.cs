using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;
using CyneTor.AiModule;
using CyneTor.AiSmartObject;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Type.FX;
using UnityEngine;

namespace CyneTor.AI.PostInitController
{
    /// <summary>
    /// Post-creation step for deployed agents that carry an active-ability weapon. Weapon and
    /// weapon FX modules are added only once the weapon's smart object exists.
    /// </summary>
    public class WeaponizedDeployedAgentPostAgentCreationController : DeployedAgentPostAgentCreationController
    {
        public SmartObjectController activeAbilityWeapon;

        private BlackboardModule _blackboardModule;

        private SmartObjectModule _smartObjectModule;

        // Call this method if you want to post init the agent after wen PostInitializtion is called (for example after some async operation)
        public override void PostInitialization(Agent agent)
        {
            // Retrieve modules
            base.PostInitialization(agent);

            // Both modules are cached before the handler can run, because the handler uses them
            // even when it is triggered later by the creation signal.
            _blackboardModule = agent.GetModule<BlackboardModule>();
            _smartObjectModule = agent.GetModule<SmartObjectModule>();

            // Add weaponSO creation listener
            if (activeAbilityWeapon != null && activeAbilityWeapon.smartObject == null)
            {
                // The smart object may not exist yet at post-initialization, so the handler waits
                // for smartObjectCreated. With no activeAbilityWeapon, no weapon modules are
                // added.
                activeAbilityWeapon.smartObjectCreated.Bind(WeaponCreatedHandler);
            }
            else if (activeAbilityWeapon != null)
            {
                WeaponCreatedHandler(activeAbilityWeapon.smartObject);
            }
        }

        private void WeaponCreatedHandler(SmartObject activeAbilityWeaponSo)
        {
            // The same WeaponConfig instance is handed to both WeaponModule and WeaponFxModule.
            WeaponConfig weaponConfig = new WeaponConfig();

            // Add weapon module
            _agentController.agent.AddModule(new WeaponModule(weaponConfig));

            // Add Weapon Fx Module
            WeaponFxModule weaponFxModule = new WeaponFxModule(weaponConfig, new WeaponFxConfig(), true);
            // Anchors are registered before the FX module is added to the agent.
            weaponFxModule.AddWeaponAnchors(WeaponSlotEnum.ACTIVE, activeAbilityWeaponSo.actor.transform);

            _agentController.agent.AddModule(weaponFxModule);

            // Keep a reference to the weapon on the blackboard
            _blackboardModule.data.Set(BlackboardHelper.ACTIVE_ABILITY_WEAPON, activeAbilityWeaponSo);

            // Configure Weapon Module
            activeAbilityWeaponSo.AddComponent(new WeaponSmartObjectComponent(activeAbilityWeaponSo.actor));

            activeAbilityWeaponSo.Activate(_agentController.agent, false);

            // Attach it to spine
            _smartObjectModule.Use(activeAbilityWeaponSo, activeAbilityWeaponSo.data.Get(BlackboardHelper.ANCHOR, (string)null));
        }
    }
}
