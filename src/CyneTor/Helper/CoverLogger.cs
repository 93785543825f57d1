/*
 * Collects cover and agent debug lines in static in-memory lists and writes them to files on
 * demand. Each LogCover and LogAgent call records the object's display name under its id and
 * appends a line prefixed with the frame count; LogDeployCover appends to one shared list. Print
 * writes one file per cover id, one per agent id and a deploycover.log into Log/OutOfCover, then
 * empties the lists. The Clean helpers turn agent or smart-object names into file-friendly
 * strings.
 */
using CyneTor.AiSmartObject;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Fentanor.AI.Core.Msa;

namespace CyneTor.Helper
{
    public static class CoverLogger
    {
        public static Dictionary<uint, List<string>> coverLogs = new Dictionary<uint, List<string>>();
        public static Dictionary<uint, List<string>> agentLogs = new Dictionary<uint, List<string>>();
        /// <summary>
        /// These id-to-name maps give Print its file names; they keep growing, and Print does not
        /// clear them.
        /// </summary>
        public static Dictionary<uint, string> coverIdToCoverName = new Dictionary<uint, string>();
        public static Dictionary<uint, string> agentIdToAgentName = new Dictionary<uint, string>();
        public static List<string> deployCoverLogs = new List<string>();

        public static void LogCover(CoverSmartObjectComponent cover, string msg)
        {
            coverIdToCoverName[cover.cover.id] = cover.ToString();

            if (!coverLogs.ContainsKey(cover.cover.id))
            {
                coverLogs[cover.cover.id] = new List<string>();
            }

            // The frame count is zero-padded to eight digits, so frame 1234 gives "00001234" and
            // the lines sort by frame as text.
            string log = $"{Time.frameCount.ToString("00000000")}\t{cover}\t:{msg}";
            coverLogs[cover.cover.id].Add(log);
        }

        /// <summary>
        /// Works like the cover overload but is keyed by the smart object's id; both overloads
        /// share coverLogs and coverIdToCoverName, so ids of both kinds land in one map.
        /// </summary>
        public static void LogCover(OutOfCoverSmartObjectComponent cover, string msg)
        {
            coverIdToCoverName[cover.smartObject.id] = cover.ToString();

            if (!coverLogs.ContainsKey(cover.smartObject.id))
            {
                coverLogs[cover.smartObject.id] = new List<string>();
            }

            string log = $"{Time.frameCount.ToString("00000000")}\t{cover}\t:{msg}";
            coverLogs[cover.smartObject.id].Add(log);
        }

        public static void LogDeployCover(string msg)
        {
            string log = $"{Time.frameCount.ToString("00000000")} \t{msg}";
            deployCoverLogs.Add(log);
        }

        public static void LogAgent(Agent agent, string msg)
        {
            // Expects agent.actor and its gameObject to be set; CleanAgentName is the variant that
            // copes with missing ones.
            agentIdToAgentName[agent.id] = agent.actor.gameObject.name;

            if (!agentLogs.ContainsKey(agent.id))
            {
                agentLogs[agent.id] = new List<string>();
            }

            string log = $"{Time.frameCount.ToString("00000000")} \t{agent}\t:{msg}";
            agentLogs[agent.id].Add(log);
        }

        public static void Print()
        {
            // Relative path, resolved against the process working directory.
            string outOfCoverDir = "Assets/../Log/OutOfCover";
            if (!Directory.Exists(outOfCoverDir))
            {
                Directory.CreateDirectory(outOfCoverDir);
            }

            foreach (KeyValuePair<uint, List<string>> kvp in coverLogs)
            {
                string file = $"{coverIdToCoverName[kvp.Key]}.log";
                File.WriteAllLines($"{outOfCoverDir}/{file}", kvp.Value.ToArray());
                // After writing, the list is emptied but its key stays, so a later Print rewrites
                // that id's file with only the newer lines, possibly none.
                kvp.Value.Clear();
            }

            foreach (KeyValuePair<uint, List<string>> kvp in agentLogs)
            {
                // Agent files are named name_id, for example Soldier_7.log for agent 7 named
                // Soldier; cover files use the name alone.
                string file = $"{agentIdToAgentName[kvp.Key]}_{kvp.Key}.log";
                File.WriteAllLines($"{outOfCoverDir}/{file}", kvp.Value.ToArray());
                kvp.Value.Clear();
            }

            string file2 = "deploycover.log";
            File.WriteAllLines($"{outOfCoverDir}/{file2}", deployCoverLogs.ToArray());
            deployCoverLogs.Clear();

            Debug.Log("printed");
        }

        public static string CleanAgentName(Agent agent)
        {
            if (agent == null)
            {
                return "null_agent";
            }

            if (agent.actor == null || agent.actor.gameObject == null)
            {
                return "agent_without_gameobject";
            }

            string name = agent.actor.gameObject.name;
            return CleanName(name);
        }

        public static string CleanSmartObject(global::Fentanor.AI.Core.Msa.SmartObject smartObject)
        {
            if (smartObject == null)
            {
                return "null_smartobject";
            }

            if (smartObject.actor == null || smartObject.actor.gameObject == null)
            {
                return "smartobject_without_gameobject";
            }

            string name = smartObject.actor.gameObject.name;
            return CleanName(name);
        }

        public static string CleanName(string name)
        {
            // Example: "Soldier (1)" loses its space to become "Soldier(1)", then "Soldier_1)",
            // and finally "Soldier_1".
            return name
                .Replace(" ", "")
                .Replace("(", "_")
                .Replace(")", "");
        }
    }
}
