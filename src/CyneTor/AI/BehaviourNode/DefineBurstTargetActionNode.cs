/*
 * Chooses one living opponent as the burst target and writes it to output 0. Each living opponent
 * is scored with curve parameter 0, applied to the sum of its distances to every agent of the
 * current agent's team. It then adds curve parameter 1, evaluated at the opponent's rank when
 * opponents are sorted by ascending health. The highest total wins. The three collections are
 * fields cleared at the start of each Complete. Interrupt and Terminate, bound in Start, reset the
 * output to null.
 */
using UnityEngine;

using Fentanor.AI.Core.Msa;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class DefineBurstTargetActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Maps an opponent id to its running score. After a Complete, its keys are exactly the
        /// living opponents seen in that call.
        /// </summary>
        private Dictionary<uint, float> _opponentsIdToTeamScore = new Dictionary<uint, float>();
        private List<Agent> _opponentsOrderByScore              = new List<Agent>();
        private List<Agent> _opponentsOrderByLife               = new List<Agent>();

        //-----------------------------------------------------------------------

        public DefineBurstTargetActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new DefineBurstTargetActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            BindTreeInteruption();
            BindTreeTerminate();
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
            // Nothing
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            // Holds the current agent's own team. GetOpponents gives the other side, and agents
            // gives the members that distances are measured to.
            Team         enemyTeam   = currentAgent.team;
            List<Agent>  enemies     = enemyTeam.GetOpponents();
            Agent        finalTarget = null;

            AnimationCurve opponentLevelParam = AccessData<AnimationCurve>(GetParametersSymbol(0));
            AnimationCurve opponentLifeParam  = AccessData<AnimationCurve>(GetParametersSymbol(1));

            _opponentsIdToTeamScore.Clear();
            _opponentsOrderByScore.Clear();
            _opponentsOrderByLife.Clear();

            foreach (Agent enemy in enemies)
            {
                float teamRelativityScore = 0;

                // Opponents without a HealthModule, or that are dead, never enter the score map or
                // either list.
                if (enemy.GetModule<HealthModule>() != null && enemy.GetModule<HealthModule>().isAlive)
                {
                    foreach (Agent ally in enemyTeam.agents)
                    {
                        teamRelativityScore += Vector3.Distance(enemy.actor.position,
                            ally.actor.position);
                    }

                    // Example: team agents at distances 4 and 6 give a sum of 10, so the score
                    // starts at opponentLevelParam.Evaluate(10).
                    _opponentsIdToTeamScore[enemy.id] = opponentLevelParam.Evaluate(teamRelativityScore);
                    _opponentsOrderByScore.Add(enemy);
                    _opponentsOrderByLife.Add(enemy);
                }
            }

            // With no living opponent, the node returns false and output 0 keeps its previous
            // value.
            if (_opponentsOrderByScore.Count == 0)
            {
                return false;
            }

            // Sorting by ascending health puts the weakest opponent at index 0.
            _opponentsOrderByLife.Sort((Agent a1, Agent a2) => {
                return a1.GetModule<HealthModule>().health.CompareTo(a2.GetModule<HealthModule>().health);
            });

            for (int i = 0; i < _opponentsOrderByLife.Count; i++)
            {
                // Adds the life curve at the rank index. Example: opponents at 20, 50 and 80
                // health get Evaluate(0), Evaluate(1) and Evaluate(2) respectively.
                _opponentsIdToTeamScore[_opponentsOrderByLife[i].id] += opponentLifeParam.Evaluate(i);
            }

            // Comparing a2 to a1 sorts by descending score, so index 0 holds the highest total.
            // List.Sort is not stable, so equal scores have no fixed order.
            _opponentsOrderByScore.Sort((Agent a1, Agent a2) => {
                return _opponentsIdToTeamScore[a2.id].CompareTo(_opponentsIdToTeamScore[a1.id]);
            });

            finalTarget = _opponentsOrderByScore[0];
            UpdateData(GetOutputSymbol(0), finalTarget);

            // The list is non-empty here and holds only agents whose modules were read, so this is
            // true.
            return (finalTarget != null);
        }

        //-----------------------------------------------------------------------

        public override void Interrupt()
        {
            // Clears the target so later nodes do not read the agent chosen before the
            // interruption.
            UpdateData(GetOutputSymbol(0), (Agent)null);
        }

        //-----------------------------------------------------------------------

        public override void Terminate()
        {
            UpdateData(GetOutputSymbol(0), (Agent)null);
        }
    }
}
