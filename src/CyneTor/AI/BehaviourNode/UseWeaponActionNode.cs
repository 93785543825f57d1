/*
 * Equips the weapon that the agent's blackboard stores for a chosen slot onto the smart-object
 * weapon layer, and puts the previous weapon back when the node is interrupted or terminated.
 * Start does all the switching, and Complete returns true at once. The smart object that was on
 * the layer before is remembered per agent id in agentIdToPreviousSmartObject, which
 * SwitchBackToPrevious reads and clears.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class UseWeaponActionNode : AbstractGenericActionNode<BlackboardModule, SmartObjectModule>
    {
        /// <summary>
        /// Indexed by the numeric value of WeaponSlotEnum, so the order of these keys has to follow
        /// that enum.
        /// </summary>
        protected static string[] WEAPON_BLACKBOARD_KEYS = new[]
        {
            BlackboardHelper.BATTLE_WEAPON, 
            BlackboardHelper.ACTIVE_ABILITY_WEAPON,
            BlackboardHelper.PASSIVE_ABILITY_WEAPON
        };
        protected Dictionary<uint, SmartObject> agentIdToPreviousSmartObject = new Dictionary<uint, SmartObject>();
        
        public UseWeaponActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new UseWeaponActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption();
            BindTreeTerminate();
            GetModuleFromAgent(_currentAgent, out SmartObjectModule smartObjectModule);
            // If the agent lacks either module, nothing is equipped and no previous weapon is
            // recorded.
            if (smartObjectModule != null)
            {
                GetModuleFromAgent(_currentAgent, out BlackboardModule blackboardModule);
                if (blackboardModule != null)
                {
                    WeaponSlotEnum weaponSlot = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as WeaponSlotSymbolEnum).CurrentEnum;
                    UpdateWeapon(smartObjectModule, smartObjectModule.GetCurrentSmartObject(SmartObjectHelper.WEAPON_LAYER), blackboardModule.data.Get<SmartObject>(WEAPON_BLACKBOARD_KEYS[(int)weaponSlot]));
                }
            }
        }

        protected virtual void UpdateWeapon(SmartObjectModule smartObjectModule, SmartObject currentWeaponSo, SmartObject weaponSo)
        {
            // A weapon already on the layer with the same id is left in place and nothing is
            // recorded; an empty layer always gets the new weapon.
            if (currentWeaponSo == null || currentWeaponSo.id != weaponSo.id)
            {
                agentIdToPreviousSmartObject[currentAgent.id] = currentWeaponSo;
                smartObjectModule.Use(weaponSo, weaponSo.data.Get<string>(BlackboardHelper.ANCHOR));
            }
        }
        
        public override void Step()
        {
        }

        public override bool Complete()
        {
            return true;
        }

        public override void Interrupt()
        {
            SwitchBackToPrevious();
        }
        
        public override void Terminate()
        {
            SwitchBackToPrevious();
        }

        public void SwitchBackToPrevious()
        {
            GetModuleFromAgent(currentAgent, out SmartObjectModule smartObjectModule);
            // With nothing recorded for this agent, there is nothing to restore.
            if (smartObjectModule == null || !agentIdToPreviousSmartObject.ContainsKey(currentAgent.id))
            {
                return;
            }
            SmartObject currentWeaponSmartObject = smartObjectModule.GetCurrentSmartObject(SmartObjectHelper.WEAPON_LAYER);
            SmartObject previousSmartObject = agentIdToPreviousSmartObject[currentAgent.id];
            // When the previous object is already on the layer, the record is kept. A null
            // previous object means the layer was empty, so the current weapon is ceased instead
            // of another being swapped in.
            if (currentWeaponSmartObject != previousSmartObject)
            {
                if (previousSmartObject == null)
                {
                    smartObjectModule.Cease(currentWeaponSmartObject);
                }
                else
                {
                    smartObjectModule.Use(previousSmartObject, previousSmartObject.data.Get<string>(BlackboardHelper.ANCHOR));
                }
                agentIdToPreviousSmartObject.Remove(currentAgent.id);
            }
        }
    }
}
