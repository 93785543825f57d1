using System.Collections.Generic;
using CyneTor.AI.BehaviourNode;
using CyneTor.AI.PostInitController;
using CyneTor.AI.Watcher;
using CyneTor.AiModule;
using CyneTor.AiSmartObject;
using CyneTor.Enum;
using CyneTor.Helper;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using Fentanor.Parser;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    /// <summary>Covers: the cover finder supervisor scores the covers, a soldier fights from the best one and frees it.</summary>
    public class CoverTests : BattleTest
    {
        /// <summary>
        /// The supervisor goes in before the covers; the cover facing the enemy is the one the
        /// ranger should take.
        /// </summary>
        [Fact]
        public void ASoldierMovesToTheOptimalCoverFightsFromItWithItsBuffAndFreesIt()
        {
            StartSandbox();
            CreateEnvironment();
            Object.Instantiate(Resources.Load<GameObject>("Supervisors/CoverFinder"));
            // the cover facing the enemy, and one that faces away from it
            var facing = Object.Instantiate(Resources.Load<GameObject>("Covers/Cover"), new Vector3(-6, 0, 2), Quaternion.Euler(0, 90, 0));
            Object.Instantiate(Resources.Load<GameObject>("Covers/Cover"), new Vector3(-7, 0, -1), Quaternion.Euler(0, -90, 0));
            Agent ranger = Spawn(101, TeamHelper.BLUE, new Vector3(-8, 0, 0));
            Agent grunt = Spawn(201, TeamHelper.RED, new Vector3(8, 0, 0));
            foreach (Agent agent in new[] { ranger, grunt })
            {
                // the sandbox's switch back to the soldiers' own archetype
                var standalone = agent.actor.gameObject.GetComponent<StandaloneSoldierAgentCreationController>();
                agent.GetModule<ArchetypeModule>().SwitchArchetype(ArchetypeParser.Parse(standalone.originalArchetypePath));
            }
            SmartObject cover = facing.GetComponent<SmartObjectController>().smartObject;
            CoverSmartObjectComponent component = cover.GetComponent<CoverSmartObjectComponent>();
            StatModule stats = ranger.GetModule<StatModule>();
            var events = new List<string>();
            // Only cover resistance buffs are logged, each with whether the ranger stands within
            // 0.25 of the cover when the buff lands.
            stats.buffAdded.Bind((m, buff) => { if (buff.statIndex == (int)StatEnum.COVER_RESISTANCE) events.Add("buff at cover " + (Vector3.Distance(ranger.actor.position, cover.position) < 0.25f)); });
            stats.buffRemoved.Bind((m, buff) => { if (buff.statIndex == (int)StatEnum.COVER_RESISTANCE) events.Add("buff removed"); });
            // A shot is logged only while the log holds exactly one entry, so only the first shot
            // after the buff counts and later ones add nothing.
            ranger.GetModule<WeaponModule>().shot.Bind(w => { if (events.Count == 1) events.Add("shot at cover " + w.owner.GetModule<ArchetypeModule>().HasTag(TagHelper.AT_COVER)); });

            RunSeconds(3);
            Assert.Same(cover, ranger.GetModule<SmartObjectModule>().GetCurrentSmartObject(CoverHelper.COVER_KEY));
            Assert.Same(ranger, component.currentAgent);
            Assert.True(ranger.GetModule<ArchetypeModule>().HasTag(TagHelper.AT_COVER));
            Assert.Equal(new[] { "buff at cover True", "shot at cover True" }, events);
            // Cleared so the checks below see only what happens in the next 20 seconds.
            events.Clear();
            // the grunt has no cover facing its enemy
            Assert.Null(grunt.GetModule<SmartObjectModule>().GetCurrentSmartObject(CoverHelper.COVER_KEY));

            RunSeconds(20);
            Assert.False(grunt.GetModule<HealthModule>().isAlive);
            // it left the cover to reload, came back, and freed it once its target was killed
            Assert.Equal(new[] { "buff removed", "buff at cover True" }, events.GetRange(0, 2));
            Assert.Equal("buff removed", events[events.Count - 1]);
            Assert.True(component.IsFree());
            Assert.False(ranger.GetModule<ArchetypeModule>().HasTag(TagHelper.AT_COVER));
            // the cover check and the ability start watcher, which no data names, found by their keys
            Assert.IsType<IsCoverValidActionNode>(Provider<ActionBehaviourNode>.instance.Get("Cover/Is Cover Valid"));
            Assert.IsType<AbilityStartWatcher>(Provider<AbstractArchetypePropertyWatcher>.instance.Get("abilityStartWatcher"));
        }
    }
}
