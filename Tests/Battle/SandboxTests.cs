/*
 * Two soldiers of opposite teams fight in the sandbox, and the test checks them at two points in
 * simulated time. It records every shot and every archetype rule change through signal bindings
 * before the clock starts. After one second each soldier has targeted the other, both have fired,
 * and the grunt has been hit. After sixteen seconds in all, the ranger has reloaded, the grunt is
 * dead and tagged as killed, and the ranger, with no target left, has gone back to seeking.
 */
using System.Collections.Generic;
using CyneTor.AI.PostInitController;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Model;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    /// <summary>The sandbox: soldiers spawned from the configs by InstantiateSandboxSoldierHelper fight on their own.</summary>
    public class SandboxTests : BattleTest
    {
        [Fact]
        public void SoldiersOfTwoTeamsChooseTargetsShootReloadAndOneIsKilled()
        {
            StartSandbox();
            CreateEnvironment();
            Agent ranger = Spawn(101, TeamHelper.BLUE, new Vector3(-8, 0, 0));
            Agent grunt = Spawn(201, TeamHelper.RED, new Vector3(8, 0, 0));
            // Shot counts are keyed by agent, and both entries start at zero so that the increment
            // in the binding, keyed by the weapon's owner, always finds its key.
            var shots = new Dictionary<Agent, int> { { ranger, 0 }, { grunt, 0 } };
            var rules = new List<string>();
            foreach (Agent agent in new[] { ranger, grunt })
            {
                agent.GetModule<WeaponModule>().shot.Bind(w => shots[w.owner]++);
                // Each rule change is stored as "id:rulename", so the later Contains check can
                // find the ranger's "reload" rule by the ranger's own id.
                agent.GetModule<ArchetypeModule>().ruleChanged.Bind((m, rule) => rules.Add(m.owner.id + ":" + rule.name));
            }

            RunSeconds(1);
            Assert.Same(grunt, ranger.GetModule<TargetModule>().targetAgent);
            Assert.Same(ranger, grunt.GetModule<TargetModule>().targetAgent);
            Assert.True(ranger.GetModule<ArchetypeModule>().HasTag(TagHelper.HAS_TARGET_IN_RANGE));
            Assert.True(shots[ranger] > 0 && shots[grunt] > 0);
            // Health below its maximum shows that at least one of the ranger's shots landed within
            // the first second.
            Assert.True(grunt.GetModule<HealthModule>().health < grunt.GetModule<HealthModule>().maxHealth);

            // These fifteen seconds follow the first one, so the checks below hold at sixteen
            // seconds of simulated time.
            RunSeconds(15);
            Assert.Contains(ranger.id + ":reload", rules);
            Assert.False(grunt.GetModule<HealthModule>().isAlive);
            Assert.True(grunt.GetModule<ArchetypeModule>().HasTag(TagHelper.KILLED));
            Assert.Equal("dead", grunt.GetModule<ArchetypeModule>().currentRule.name);
            Assert.True(ranger.GetModule<HealthModule>().isAlive);
            // The killed grunt no longer counts as a target, so the ranger's target is cleared and
            // its rule falls back to "seek".
            Assert.Null(ranger.GetModule<TargetModule>().targetAgent);
            Assert.Equal("seek", ranger.GetModule<ArchetypeModule>().currentRule.name);
        }
    }
}
