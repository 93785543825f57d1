/*
 * Extension methods on Agent that build readable strings for logs and asserts; they return the
 * text and write nothing themselves.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using System.Collections.Generic;

namespace CyneTor.Asserts
{
    public static class AgentExtension
    {
        /// <summary>
        /// Builds "Running BT Names on agent X : " followed by each running behaviour tree name and
        /// a space, then "."; an agent without a BehaviourModule gets only the prefix and ".".
        /// Example: running trees a and b give "... : a b .".
        /// </summary>
        public static string LogRunningBTNames(this Agent agent)
        {
            BehaviourModule behaviourModule = agent.GetModule<BehaviourModule>();
            string message = $"Running BT Names on agent {agent} : ";

            if (behaviourModule != null)
            {
                List<string> behaviourNames = behaviourModule.GetRunningBTNames();
                for (int i = 0; i < behaviourNames.Count; ++i)
                {
                    message += $"{behaviourNames[i]} ";
                }
            }

            message += ".";

            return message;
        }

        public static string GetName(this Agent agent)
        {
            string name = $"{agent}";

            if (agent.actor != null && agent.actor.gameObject != null)
            {
                name += $" (GameObject {agent.actor.gameObject.name}).";
            }
            else
            {
                name += " (GameObject : NULL).";
            }

            return name;
        }
    }
}
