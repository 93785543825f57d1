using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace Fentanor.Type
{
    /// <summary>
    /// Archetype: a brain (every behaviour tree and FSM the archetype may run, by key), the rules that
    /// choose among them from the agent's tags, the tags an agent starts with and the watchers that set tags.
    /// </summary>
    public class Archetype
    {
        public string name;

        /// <summary>
        /// Holds every tree and FSM the rules may name; a rule's behaviour keys refer to entries
        /// here.
        /// </summary>
        public BehaviourBrain brain = new BehaviourBrain();

        public List<ArchetypeRule> rules = new List<ArchetypeRule>();

        public List<string> tags = new List<string>();

        public List<AbstractArchetypePropertyWatcher> watchers = new List<AbstractArchetypePropertyWatcher>();
    }

    /// <summary>
    /// ArchetypeRule: when all its tags are on the agent and no rule of higher priority applies,
    /// the behaviours named by its keys run.
    /// </summary>
    public class ArchetypeRule
    {
        public string name;

        public int priority;

        /// <summary>
        /// The rule applies only when every tag listed here is on the agent.
        /// </summary>
        public List<string> tags = new List<string>();

        /// <summary>
        /// Keys of behaviours held by the archetype's brain.
        /// </summary>
        public List<string> behaviours = new List<string>();
    }
}
