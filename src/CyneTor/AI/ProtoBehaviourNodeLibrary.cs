/*
 * Registers the project's behaviour-tree building blocks with the inherited loader. Load makes one
 * LoadBTAction or LoadBTDecorator call per entry, and each call pairs a slash-separated path
 * string with a newly constructed node instance. The leading path segment groups entries such as
 * Cover, Combat, Fx and Symbol, and deeper segments nest them further, as in Combat/Threat. The
 * #region blocks only fold code in the editor, so any grouping is carried by the path strings and
 * not by the regions; several entries sit under a prefix that differs from their region's name.
 * Generic nodes are registered once for each type argument.
 */
using System;
using Fentanor.Loader;
using CyneTor.AI.BehaviourNode;

namespace CyneTor.AI
{
    /// <summary>
    /// Supplies only the Load override. LoadBTAction and LoadBTDecorator are inherited members,
    /// called on this instance.
    /// </summary>
    public class ProtoBehaviourNodeLibrary : AbstractBTLoader
    {
        /// <summary>
        /// The body is empty, so nothing is registered until Load runs.
        /// </summary>
        public ProtoBehaviourNodeLibrary()
        { }

        /// <summary>
        /// Entries are registered in the order they are written. Each call constructs its node at
        /// that point, so every node constructor listed here runs once per Load call.
        /// </summary>
        override public void Load()
        {
            #region Cover

            // Path text is kept exactly as written, including spacing and capitalisation. For
            // example, "Out of cover" here differs in case from "Out Of Cover" two lines below.
            LoadBTAction("Cover/Search Nearest Cover",        new SearchNearestCoverActionNode());
            LoadBTAction("Cover/Search Nearest Out of cover", new SearchNearestOutOfCoverActionNode());
            LoadBTAction("Cover/Move To Optimal Cover",       new MoveToOptimalCoverActionNode());
            LoadBTAction("Cover/Move To Optimal Out Of Cover",       new MoveToOptimalOutOfCoverActionNode());
            LoadBTAction("Cover/Free Cover",                  new FreeCoverActionNode());
            LoadBTAction("Cover/Free OutOfCover",             new FreeOutOfCoverActionNode());
            LoadBTAction("Cover/Destroy Cover",               new DestroyAgentCoverActionNode());
            LoadBTAction("Cover/Is Cover Valid",              new IsCoverValidActionNode());

            // For Plan Deploy
            LoadBTAction("Cover/Deploy To Optimal Cover"   , new CyneTor.AiScripts.BehaviourNode.DeployToOptimalCoverActionNode());
            // Nodes written with CyneTor.AiScripts.BehaviourNode are fully qualified because that
            // namespace is not imported. Unqualified node names resolve through the using
            // directives or the enclosing namespaces.
            LoadBTAction("Cover/Deploy To Optimal Out Of Cover"   , new CyneTor.AiScripts.BehaviourNode.DeployToOptimalOutOfCoverActionNode());
 
            #endregion

            #region Combat

            // Alive and dead checks are two distinct node types, each with its own path.
            LoadBTAction("Combat/Is Alive",              new IsAliveActionNode());
            LoadBTAction("Combat/Is Dead",               new IsDeadActionNode());
            LoadBTAction("Combat/Is Immune",             new IsImmuneToStatusNode());

            LoadBTAction("Combat/Reload",                new ReloadActionNode());
            LoadBTAction("Combat/ForceReload",           new ForceReloadActionNode());
            LoadBTAction("Combat/Shoot",                 new ShootActionNode());

            // Burst entries nest one level deeper and so have three-segment paths. Threat,
            // Ability, Weapon, Target and Sandbox below follow the same pattern.
            LoadBTAction("Combat/Burst/Define Burst Target",  new DefineBurstTargetActionNode());
            LoadBTAction("Combat/Burst/Add Burst Mark",       new AddBurstedMarkActionNode());
            LoadBTAction("Combat/Burst/Remove Burst Mark",    new RemoveBurstedMarkActionNode());

            LoadBTAction("Combat/Define Threat Target",    new DefineThreatTargetActionNode());
            LoadBTAction("Combat/Damage",                new DamageActionNode());
            LoadBTAction("Combat/Heal",                  new HealActionNode());
            LoadBTAction("Combat/Shield",                new AddShieldActionNode());
            LoadBTAction("Combat/Damage reflection",     new AddDamageReflectionActionNode());

            LoadBTAction("Combat/Kill Target",           new KillTargetActionNode());

            LoadBTAction("Combat/Threat/Generate Threat",               new GenerateThreatActionNode());
            LoadBTAction("Combat/Threat/Remove Threat",                 new RemoveThreatActionNode());
            LoadBTAction("Combat/Threat/Set Threat",                    new SetThreatActionNode());
            LoadBTAction("Combat/Threat/Set As Ignored Threat",         new SetAsIgnoredThreatActionNode());
            LoadBTAction("Combat/Threat/Unset As Ignored Threat",       new UnsetAsIgnoredThreatActionNode());
            LoadBTAction("Combat/Threat/Set Target As Highest Threat",  new SetAgentAsHighestThreatActionNode());
            LoadBTAction("Combat/Threat/Unset Target As Highest Threat",new UnsetAgentAsHighestThreatActionNode());

            LoadBTAction("Combat/Ability/Channel Ability",                  new ChannelAbilityActionNode());
            LoadBTAction("Combat/Ability/Start Ability",                    new StartAbilityActionNode());
            LoadBTAction("Combat/Ability/End Ability",                      new EndAbilityActionNode());
            LoadBTAction("Combat/Ability/Cancel last channelling ability",  new CancelLastChannelingAbilityActionNode());
            LoadBTAction("Combat/Ability/Get last ability historic",        new GetLastAbilityLogActionNode());
            LoadBTAction("Combat/Ability/Reload ability",                   new ReloadAbilityActionNode());
            LoadBTAction("Combat/Ability/Wait Ability Duration",            new WaitAbilityDurationActionNode());
            LoadBTAction("Combat/Ability/Wait Ability Animation",           new WaitAbilityAnimationActionNode());

            LoadBTAction("Combat/Weapon/Deactivate Weapon", new DeactivateWeaponActionNode());
            LoadBTAction("Combat/Weapon/Reativate Weapon", new ReactivateWeaponActionNode());
            LoadBTAction("Combat/Weapon/Use Weapon",        new UseWeaponActionNode());
            LoadBTAction("Combat/Weapon/Cease Weapon",      new CeaseWeaponActionNode());
            LoadBTAction("Combat/Weapon/Is Magazine Empty", new IsMagazineEmptyActionNode());

            LoadBTAction("Combat/Target/Get Target",             new GetTargetActionNode());
            LoadBTAction("Combat/Target/Set Target",             new SetTargetActionNode());
            LoadBTAction("Combat/Target/Get Owner's Target",     new GetOwnerTargetActionNode());

            // This subgroup mixes an imported node with one fully qualified from
            // CyneTor.AiScripts.BehaviourNode, and all of them share the Combat/Sandbox/ prefix.
            LoadBTAction("Combat/Sandbox/Start ability in sandbox", new StartAbilityInSandboxActionNode());
            LoadBTAction("Combat/Sandbox/Move In Sandbox", new MoveInSandboxActionNode());
            LoadBTAction("Combat/Sandbox/Set Hp",                new CyneTor.AiScripts.BehaviourNode.SetHpActionNode());

            // This entry sits directly under Combat/ with no subgroup, although its node comes
            // from the separately qualified namespace.
            LoadBTAction("Combat/Kill Healthmodule",     new CyneTor.AiScripts.BehaviourNode.KillHealthModuleActionNode());

            #endregion

            #region Locomotion

            // The bracketed [Agent] is literal text in the path string; this code fills in no
            // placeholder.
            LoadBTAction("Locomotion/Run Away From [Agent]",   new RunAwayActionNode());
            LoadBTAction("Locomotion/Find Position Between Agent",   new FindGroundPositionBetweenTwoAgentActionNode());

            LoadBTAction("Locomotion/Set Strafing", new CyneTor.AiScripts.BehaviourNode.SetStrafingActionNode());
            LoadBTAction("Locomotion/Set Sprint"  , new CyneTor.AiScripts.BehaviourNode.SetSprintActionNode());
            LoadBTAction("Locomotion/Set Cover To Cover"  , new CyneTor.AiScripts.BehaviourNode.SetCoverToCoverActionNode());

            LoadBTAction("Locomotion/Look At [Agent]", new LookAtActionNode());

            #endregion

            #region Buff Module
            LoadBTAction("Buff/Add Buff",                 new AddBuffActionNode());
            LoadBTAction("Buff/Add Debuff",               new AddDebuffActionNode());
            LoadBTAction("Buff/Remove all buff",          new RemoveAllBuffActionNode());
            LoadBTAction("Buff/Remove all debuff",        new RemoveAllDebuffActionNode());
            LoadBTAction("Buff/Remove Buff or Debuff",    new RemoveBuffOrDebuffActionNode());

            LoadBTAction("Buff/Copy buffs from historic", new CopyBuffsFromLogsActionNode());
            #endregion

            #region Order

            LoadBTAction("Order/Start splash order",    new StartOrderSplashActionNode());
            LoadBTAction("Order/Start cooldown order",  new StartOrderCooldownActionNode());
            LoadBTAction("Order/Set order main agent",  new SetOrderMainAgentActionNode());
            LoadBTAction("Order/Get order main agent",  new GetOrderMainAgentActionNode());

            #endregion

            #region Scene Setup

            // Scene/ is used here and again in the later Scene region, so entries from both
            // regions share one prefix.
            LoadBTAction("Scene/Deploy agent", new DeployAgentActionNode());
            LoadBTAction("Scene/Create Standalone Soldier", new CreateStandaloneSoldierAgentActionNode());

            #endregion

            #region Status Module

            LoadBTAction("Status/Add Status",              new AddStatusTargetActionNode());
            LoadBTAction("Status/Remove Status",           new RemoveStatusTargetActionNode());
            LoadBTAction("Status/Wait End Status",         new WaitEndStatusActionNode());
            LoadBTAction("Status/Remove All Negative Statuses", new RemoveAllNegativeStatusesActionNode());
            
            #endregion

            #region Symbol

            LoadBTAction("Symbol/Float/Write Optimal Range", new WriteOptimalRangeActionNode());
            LoadBTAction("Symbol/Float/Write Max Range", new WriteMaxRangeActionNode());

            // As with [Agent] above, the bracketed words are plain characters of the registered
            // path.
            LoadBTAction("Symbol/Agent/Write [Ally, lowest Life]", new FindAllyWithLowHealthActionNode());
            LoadBTAction("Symbol/Agent/Get parent agent", new GetParentAgentActionNode());

            // Filter and Order entries are interleaved in call order, but their paths put them
            // under separate Filter/ and Order/ subgroups of Symbol/AgentSet/.
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Alive]",           new FilterAliveAgentInAgentSetActionNode());
            LoadBTAction("Symbol/AgentSet/Order/Order AgentSet [Threat]",            new OrderAgentSetByThreatActionNode());
            LoadBTAction("Symbol/AgentSet/Order/Order AgentSet [Health]",            new OrderAgentSetByHealthActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Targeting Agent]", new FilterTargetingAgentInAgentSetActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Health]",          new FilterAgentSetByHealthActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Immune]",          new FilterImmuneAgentInAgentSetActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Vulnerable]",      new FilterVulnerableAgentInAgentSetActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [Debuffed]",        new FilterDebuffedAgentInAgentSetActionNode());
            LoadBTAction("Symbol/AgentSet/Filter/Filter AgentSet [ToCleanse]",       new FilterAgentsToCleanseInAgentSetActionNode());
            
            // Count and Expend sit directly under Symbol/AgentSet/ rather than in the Filter or
            // Order subgroup.
            LoadBTAction("Symbol/AgentSet/Count",                                    new CountAgentSetActionNode());
            LoadBTAction("Symbol/AgentSet/Expend agentset",                          new ExpendAgentSetActionNode());

            // Each closed generic type is a different class, so the blackboard writer needs one
            // entry per value type: Agent, Vector3, AgentSet and bool. Any other type argument
            // would need its own call with its own path.
            LoadBTAction("Symbol/Blackboard/Write Agent To Agent Blackboard",        new WriteDataToAgentBlackboardActionNode<Fentanor.AI.Core.Msa.Agent>());
            LoadBTAction("Symbol/Blackboard/Write Vector3 To Agent Blackboard",      new WriteDataToAgentBlackboardActionNode<UnityEngine.Vector3>());
            LoadBTAction("Symbol/Blackboard/Write AgentSet To Agent Blackboard",     new WriteDataToAgentBlackboardActionNode<Fentanor.AI.Core.Msa.AgentSet>());
            LoadBTAction("Symbol/Blackboard/Write bool To Agent Blackboard",         new WriteDataToAgentBlackboardActionNode<bool>());

            // Printing follows the same pattern with seven type arguments: the two Msa types, plus
            // int, float, bool, string and Vector3, each under its own path.
            LoadBTAction("Symbol/Print/Print Agent",                                 new PrintSymbolActionNode<Fentanor.AI.Core.Msa.Agent>());
            LoadBTAction("Symbol/Print/Print AgentSet",                              new PrintSymbolActionNode<Fentanor.AI.Core.Msa.AgentSet>());
            LoadBTAction("Symbol/Print/Print int",                                   new PrintSymbolActionNode<int>());
            LoadBTAction("Symbol/Print/Print float",                                 new PrintSymbolActionNode<float>());
            LoadBTAction("Symbol/Print/Print bool",                                  new PrintSymbolActionNode<bool>());
            LoadBTAction("Symbol/Print/Print string",                                new PrintSymbolActionNode<string>());
            LoadBTAction("Symbol/Print/Print Vector3",                               new PrintSymbolActionNode<UnityEngine.Vector3>());

            LoadBTAction("Symbol/Vector3/Get agent position",                          new GetAgentPositionActionNode());

            #endregion

            #region Fx

            // All Fx nodes but the final quick-sound entry are fully qualified from
            // CyneTor.AiScripts.BehaviourNode; that last node resolves through the imports
            // instead.
            LoadBTAction("Fx/Play MuzzleFlash Effect",         new CyneTor.AiScripts.BehaviourNode.PlayMuzzleFlashFxActionNode());
            LoadBTAction("Fx/Stop MuzzleFlash Effect",         new CyneTor.AiScripts.BehaviourNode.StopMuzzleFlashFxActionNode());
            LoadBTAction("Fx/Play Shooting Effect",            new CyneTor.AiScripts.BehaviourNode.PlayShootingFxActionNode());
            LoadBTAction("Fx/Play Effect",                     new CyneTor.AiScripts.BehaviourNode.PlayFxActionNode());
            LoadBTAction("Fx/Play Order Effect",               new CyneTor.AiScripts.BehaviourNode.PlayOrderFxActionNode());
            LoadBTAction("Fx/Stop Effect",                     new CyneTor.AiScripts.BehaviourNode.StopFxActionNode());
            LoadBTAction("Fx/Stop Order Effect",               new CyneTor.AiScripts.BehaviourNode.StopOrderFxActionNode());
            LoadBTAction("Fx/Wait End Effect",                 new CyneTor.AiScripts.BehaviourNode.WaitFxEndActionNode());
            LoadBTAction("Fx/Play Circle Area Effect",         new CyneTor.AiScripts.BehaviourNode.PlayCircleAreaFxActionNode());
            LoadBTAction("Fx/Play Rectangular Area Effect",    new CyneTor.AiScripts.BehaviourNode.PlayRectangularAreaFxActionNode());
            LoadBTAction("Fx/Play Air Support Area Effect",    new CyneTor.AiScripts.BehaviourNode.PlayAirSupportAreaFxActionNode()); 
            LoadBTAction("Fx/Play Air Support Effect",         new CyneTor.AiScripts.BehaviourNode.PlayAirSupportFxActionNode()); 
            LoadBTAction("Fx/Play Explosion Effect",           new CyneTor.AiScripts.BehaviourNode.PlayExplosionFxActionNode()); 
            LoadBTAction("Fx/Play Drone Strike Effect",        new CyneTor.AiScripts.BehaviourNode.PlayDroneStrikeFxActionNode()); 
            LoadBTAction("Fx/Play Sentry Bullet Effect",       new CyneTor.AiScripts.BehaviourNode.PlaySentryBulletFxActionNode()); 
            LoadBTAction("Fx/Play Quick Sound",                new PlayQuickSoundActionNode());

            #endregion

            #region Feedback

            // The text-feedback node is imported, while the order-selection show and hide pair is
            // fully qualified.
            LoadBTAction("Feedback/Show Text Feedback",    new ShowTextFeedbackActionNode());
            LoadBTAction("Feedback/Show Order Selection",   new CyneTor.AiScripts.BehaviourNode.ShowOrderSelectionActionNode());
            LoadBTAction("Feedback/Hide Order Selection",   new CyneTor.AiScripts.BehaviourNode.HideOrderSelectionActionNode());
 
            #endregion

            #region Scene

            // This region reuses the Scene/ prefix from the Scene Setup region above.
            LoadBTAction("Scene/Attach Agent Transform To Agent", new AttachTransformAgentToAgentActionNode());
            LoadBTAction("Scene/Set Agent Origin", new SetAgentOriginActionNode());

            #endregion

            #region Animation

            LoadBTAction("Animation/Ability/Play Ability Animation", new PlayAbilityAnimationActionNode());
            LoadBTAction("Animation/Ability/End Ability Animation", new EndAbilityAnimationActionNode());

            #endregion

            // This entry is registered outside the Animation region yet shares the Animation/
            // prefix, without the Ability subgroup.
            LoadBTAction("Animation/Switch And Wait Pose", new SwitchAndWaitPoseActionNode());


            // DECORATORS
            #region Cover

            LoadBTDecorator("Cover/At Cover",   new CyneTor.AI.BehaviourDecorator.AtCoverBehaviourDecorator());

            #endregion

            #region Combat
            // Decorators go through LoadBTDecorator instead of LoadBTAction. Their paths reuse the
            // Cover and Combat prefixes of the action entries.
            LoadBTDecorator("Combat/Target Is Alive?",   new CyneTor.AI.BehaviourDecorator.TargetIsAliveBehaviourNodeDecorator());

            #endregion

            #region Agent

            // Agent/Get Agent/ adds a top-level group late in Load. An entry's position in the
            // method has no link to its prefix.
            LoadBTAction("Agent/Get Agent/Stat", new GetAgentStatActionNode());
            LoadBTAction("Agent/Get Agent/Current Health", new GetAgentHealthActionNode());
            #endregion

            #region Weapon

            // Weapon/ here is its own top-level prefix, separate from the Combat/Weapon/ entries
            // registered earlier.
            LoadBTAction("Weapon/Wait Weapon Magazine End", new WaitWeaponMagazineEndActionNode());
            #endregion

            #region New Agent Transform

            // The New Agent Transform region files these under the existing Locomotion/ prefix, so
            // they share it with the entries registered in the Locomotion region.
            LoadBTAction("Locomotion/Snap [Agent]", new SnapAgentActionNode());
            LoadBTAction("Locomotion/Override Snap [Agent]", new OverrideNonInPlaceSnapActionNode());
            LoadBTAction("Locomotion/Resync Root To Bip Agent [Agent]", new ResyncRootToBipActionNode());
            // Guide is the final registration, so Load returns once this node has been constructed
            // and passed to LoadBTAction.
            LoadBTAction("Locomotion/Guide [Agent]", new GuideActionNode());

            #endregion
        }
    }
}
