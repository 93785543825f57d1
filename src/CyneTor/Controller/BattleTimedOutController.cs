/*
 * Ends a battle wave on timeout. Execute puts every agent that has an archetype module to sleep
 * and clears hidden-agent data from cover smart objects. It then passes null to the agent
 * registration of each out-of-cover smart object, and finally records the battle as lost and ends
 * the wave. The environment used is environment 0, fetched once in CreationComplete.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using RenleTia;
using CyneTor.AiSmartObject;
using CyneTor.Helper;
using CyneTor.Model;

namespace CyneTor.Controller {
    public class BattleTimedOutController : Valmetec.Controller.AbstractController {
        private BattleModel _battleModel;

        private const string COVER = "Cover";

        private Environment _environment;

        public BattleTimedOutController() {
        }

        public override void CreationComplete() {
            _battleModel = GetModel<CyneTor.Model.BattleModel>();
            _environment = EnvironmentManager.instance.GetEnvironment(0);
        }

        public override void Execute() {
            List<Agent> agents = _environment.agents;
            int numberOfAgent = agents.Count;
            for (int i = 0; i < numberOfAgent; ++i) {
                ArchetypeModule archetypeModule = agents[i].GetModule<ArchetypeModule>();
                // Agents without an archetype module are left untouched.
                if (archetypeModule != null)
                    archetypeModule.AddTag(TagHelper.SLEEP);
            }

            List<SmartObject> coversSO = _environment.GetSmartObjectsByLayer(COVER);
            numberOfAgent = coversSO.Count;
            for (int j = 0; j < numberOfAgent; ++j) {
                // Removes the hidden-agent entry only where one is present.
                if (coversSO[j].data.ContainKey<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT))
                    coversSO[j].data.Remove<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT);
            }

            List<SmartObject> outOfCoverSOs = _environment.GetSmartObjectsByLayer(OutOfCoverHelper.COVER_KEY);
            numberOfAgent = outOfCoverSOs.Count;
            for (int k = 0; k < numberOfAgent; k++) {
                // Each out-of-cover object must carry OutOfCoverSmartObjectComponent; if
                // GetComponent returned null, this call would throw.
                outOfCoverSOs[k].GetComponent<OutOfCoverSmartObjectComponent>().RegisterAgent(null);
            }

            // The loss is recorded before EndWave is called.
            _battleModel.battleWon = false;
            _battleModel.EndWave();

        }

        public override void Reset() {
        }
    }
}
