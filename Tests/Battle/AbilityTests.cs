/*
 * Two xUnit tests run soldiers' abilities in the sandbox context on a fresh Blue/Red environment.
 * Each test spawns soldiers from their config ids and subscribes to module events, recording each
 * event as a string in one list. It then presses the sandbox's active-ability button, runs the
 * engine for fixed seconds and checks the order of the list and the final module state. All
 * listeners are bound before the button press, so events are recorded from that point on.
 */
using System.Collections.Generic;
using CyneTor.AI.PostInitController;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    /// <summary>Abilities, buffs, statuses and shields of the soldiers, run by their archetypes' rules.</summary>
    public class AbilityTests : BattleTest
    {
        [Fact]
        public void AReadyActiveAbilityAddsItsTagRunsItsTreeAndRestartsItsCooldown()
        {
            StartSandbox();
            CreateEnvironment();
            Agent ranger = Spawn(101, TeamHelper.BLUE, new Vector3(-8, 0, 0));
            Agent grunt = Spawn(201, TeamHelper.RED, new Vector3(8, 0, 0));
            // With the base class's 1/60 s frame, RunSeconds(0.5f) gives CeilToInt(30) = 30
            // frames.
            RunSeconds(0.5f);
            AbilityModule abilities = ranger.GetModule<AbilityModule>();
            ArchetypeModule archetype = ranger.GetModule<ArchetypeModule>();
            var events = new List<string>();
            archetype.BindTagAdded("GRENADE", m => events.Add("tag"));
            archetype.ruleChanged.Bind((m, rule) => events.Add("rule " + rule.name));
            abilities.abilityStarted.Bind((m, config) => events.Add("started " + config.btName));
            abilities.abilityEnded.Bind((m, config) => events.Add("ended " + config.btName));
            abilities.abilityCooldownStarted.Bind((m, config) => events.Add("cooldown " + config.btName));
            // Only damage of type ABILITY is recorded, so the grunt's ordinary gunfire adds
            // nothing to the list.
            grunt.GetModule<HealthModule>().healthChanged.Bind(h => { if (h.lastDamageType == DamageTypeEnum.ABILITY) events.Add("grenade hit"); });

            // The sandbox's "launch active ability" button.
            ranger.actor.gameObject.GetComponent<StandaloneSoldierAgentCreationController>().StartActiveAbility();
            RunSeconds(3);
            // Equal compares the whole sequence, so any extra, missing or reordered event fails
            // the test.
            Assert.Equal(new[] { "tag", "rule grenade", "started Grenade", "grenade hit", "rule fight", "ended Grenade", "cooldown Grenade" }, events);
            Assert.False(archetype.HasTag("GRENADE"));
            Ability grenade = abilities.abilities.Find(a => a.config.btName == "Grenade");
            Assert.Equal(AbilityStateEnum.COOLINGDOWN, grenade.state);
            Assert.Equal(1, grenade.usageCount);
            // The cooldown begins inside the 3 s window and still has more than 10 s left at this
            // point.
            Assert.True(grenade.timeLeft > 10f);
        }

        [Fact]
        public void PassiveAbilitiesBuffAndShieldTheSquadAndTheHealMakesItsPatientInvincible()
        {
            StartSandbox();
            CreateEnvironment();
            var events = new List<string>();
            Agent ranger = Spawn(101, TeamHelper.BLUE, new Vector3(-8, 0, 2));
            Agent medic = Spawn(102, TeamHelper.BLUE, new Vector3(-8, 0, -2));
            foreach (Agent agent in new[] { ranger, medic })
            {
                // Each iteration declares its own name, so each lambda keeps the label of its own
                // agent.
                string name = agent == ranger ? "ranger " : "medic ";
                agent.GetModule<StatModule>().buffAdded.Bind((m, buff) => events.Add(name + "buff " + buff.statIndex));
                agent.GetModule<StatModule>().buffRemoved.Bind((m, buff) => events.Add(name + "buff removed " + buff.statIndex));
                agent.GetModule<ShieldModule>().shieldAdded.Bind((m, shield) => events.Add(name + "shield " + shield.baseValue));
                // This records whether the archetype already holds a tag named after the status
                // when the event fires.
                agent.GetModule<StatusModule>().statusAdded.Bind((m, status, d) => events.Add(name + "status " + status + " " + m.owner.GetModule<ArchetypeModule>().HasTag(status.ToString())));
                agent.GetModule<StatusModule>().statusEnded.Bind((m, status) => events.Add(name + "status ended " + status));
            }
            // This enemy is never referenced again; it only has to exist in the Red team.
            Spawn(201, TeamHelper.RED, new Vector3(8, 0, 0));
            RunSeconds(2);
            medic.actor.gameObject.GetComponent<StandaloneSoldierAgentCreationController>().StartActiveAbility();
            RunSeconds(8);
            foreach (string agent in new[] { "ranger ", "medic " })
            {
                // IndexOf returns -1 for a missing entry, so a removal that never happened makes
                // this check fail.
                Assert.True(events.IndexOf(agent + "buff 4") < events.IndexOf(agent + "buff removed 4"));
                Assert.Contains(agent + "shield 50", events);
            }
            Assert.True(events.IndexOf("ranger status INVINCIBLE True") < events.IndexOf("ranger status ended INVINCIBLE"));
            Assert.False(ranger.GetModule<ArchetypeModule>().HasTag("INVINCIBLE"));
        }
    }
}
