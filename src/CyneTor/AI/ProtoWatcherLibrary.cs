/*
 * Gives the watcher loader base one new instance of each of twenty-five watcher types, each under
 * its own string key, all from a single Load override.
 */
using UnityEngine;
using Fentanor.Loader;
using CyneTor.AI.Watcher;

namespace CyneTor.AI
{
	public class ProtoWatcherLibrary : AbstractWatcherLoader
    {
        public override void Load()
        {
            // Keys are literals chosen per entry, not built from class names:
            // "hasSmartCoverNearby" drops the Watcher suffix of its class, and
            // "agentsetHealthOnceWatcher" lowercases a letter that AgentSetHealthOnceWatcher
            // capitalises, so a lookup by key needs the string exactly as written here.
            base.LoadWatcher("healthWatcher", new HealthWatcher());

            base.LoadWatcher("ownerHealthWatcher", new OwnerHealthWatcher());
            base.LoadWatcher("ownerShieldWatcher", new OwnerShieldWatcher());
            base.LoadWatcher("ownerCCStatusWatcher", new OwnerCCStatusWatcher());

            base.LoadWatcher("reloadWatcher", new ReloadWatcher());

            base.LoadWatcher("targetHealthWatcher", new TargetHealthWatcher());

            base.LoadWatcher("allHealthWatcher", new AllHealthWatcher());
            base.LoadWatcher("allyHealthWatcher", new AllyHealthWatcher());
			base.LoadWatcher("enemyHealthWatcher", new EnemyHealthWatcher());

            base.LoadWatcher("killWatcher", new KillWatcher());

            base.LoadWatcher("healthToStatWatcher", new HealthToStatWatcher());

            base.LoadWatcher("soldierHealedWatcher", new SoldierHealedWatcher());

            base.LoadWatcher("agentsetHealthOnceWatcher", new AgentSetHealthOnceWatcher());
			base.LoadWatcher("hasSmartCoverNearby", new HasSmartCoverNearbyWatcher());
			base.LoadWatcher("hasCoverWatcher", new HasCoverWatcher());

			// Every call to Load creates fresh instances, so a second call would hand the base
			// another full set under the same keys.
			base.LoadWatcher("abilityWatcher", new AbilityWatcher());
            base.LoadWatcher("abilityCastWatcher", new AbilityCastWatcher());
            base.LoadWatcher("abilityStartWatcher", new AbilityStartWatcher());

            base.LoadWatcher("buffAttachmentWatcher", new BuffAttachmentWatcher());
			base.LoadWatcher("canShootWatcher", new CanShootWatcher());
			base.LoadWatcher("needReloadWatcher", new NeedReloadWatcher());
			base.LoadWatcher("hasTargetWatcher", new HasTargetWatcher());
			base.LoadWatcher("targetedWatcher", new TargetedWatcher());
			base.LoadWatcher("criticalDamageWatcher", new CriticalDamageWatcher());
			base.LoadWatcher("orderMainAgentWatcher", new OrderMainAgentWatcher());
		}
    }
}
