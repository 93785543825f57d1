/*
 * Ends the current wave when the player gives up. It puts every agent that has an archetype module
 * to sleep, clears cover and out-of-cover registrations, and marks the battle as given up and lost
 * before ending the wave. The environment is fetched once, in CreationComplete, so Execute depends
 * on environment 0 existing by then.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using RenleTia;
using Valmetec.Controller;
using CyneTor.Helper;
using CyneTor.Model;
using UnityEngine;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace CyneTor.Controller
{
	public class GiveUpBattleController : AbstractController
	{
		private BattleModel _battleModel;
		private Environment _environment;
		private const string COVER = "Cover";

		public GiveUpBattleController ()
		{
		}

		public override void CreationComplete ()
		{
			_battleModel = AbstractContextAccessor.GetModel<BattleModel>(this);

			// Cached here, so Execute works on the environment that existed when the controller
			// was created.
			_environment = EnvironmentManager.instance.GetEnvironment (0);
		}

		public override void Execute ()
		{
			List<Agent> agents = _environment.agents;
			// Agents without an ArchetypeModule are skipped rather than tagged.
			foreach (var agent in agents) {
				var archetypeModule = agent.GetModule<ArchetypeModule> ();
				if (archetypeModule != null) {
					archetypeModule.AddTag (TagHelper.SLEEP);
				}
			}

			// Remove hidden agent
			List<SmartObject> smartObjects = _environment.GetSmartObjectsByLayer (COVER);
			for (int i = 0; i < smartObjects.Count; i++) {
				if (smartObjects [i].data.ContainKey<Agent> (CoverHelper.DATA_KEY_HIDDEN_AGENT)) {
					smartObjects [i].data.Remove<Agent> (CoverHelper.DATA_KEY_HIDDEN_AGENT);
				}
			}

			// Remove all agent registered
			List<SmartObject> outOfCoverSmartObjects = _environment.GetSmartObjectsByLayer (OutOfCoverHelper.COVER_KEY);
			for (int i = 0; i < outOfCoverSmartObjects.Count; i++) {
				// Passing null clears whichever agent the component had registered.
				outOfCoverSmartObjects [i].GetComponent<AiSmartObject.OutOfCoverSmartObjectComponent> ().RegisterAgent (null);
			}

			// Both flags are set before EndWave, so anything EndWave triggers already sees a lost,
			// given-up battle.
			_battleModel.giveUp = true;
			_battleModel.battleWon = false;
			_battleModel.EndWave ();
		}

		public override void Reset ()
		{
		}
	}
}
