/*
 * Holds the agent given at post-initialization and lets callers add, remove, or add and then
 * remove one configured tag on that agent's ArchetypeModule. PostInitialization also clears
 * destroyAfterInitialization.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Parser;
using System;
using System.Collections;
using UnityEngine;

namespace CyneTor.AI.PostInitController
{
    public class StandaloneBTTesterPostAgentCreationController : PostAgentCreationController
    {
        public string archertypeTag = String.Empty;
        private Agent _agent;

        // Call this method if you want to post init the agent after wen PostInitializtion is called (for example after some async operation)
        public override void PostInitialization(Agent agent)
        {
            destroyAfterInitialization = false;
            // Every tag method below reads this field, so calling them before PostInitialization
            // throws on a null agent.
            _agent = agent;
        }

        public void AddTag()
        {
            var archTagModule = _agent.GetModule<ArchetypeModule>();
            archTagModule.AddTag(archertypeTag);
        }

        public void AddAndRemoveTag()
        {
            var archTagModule = _agent.GetModule<ArchetypeModule>();
            archTagModule.AddTag(archertypeTag);
            // The tag is added now and removed only after the current frame ends, so for that one
            // frame the agent carries it.
            StartCoroutine(RemoveTagAsync());
        }

        public void RemoveTag()
        {
            var archTagModule = _agent.GetModule<ArchetypeModule>();
            archTagModule.RemoveTag(archertypeTag);
        }

        IEnumerator RemoveTagAsync()
        {
            yield return new WaitForEndOfFrame();
            RemoveTag();
        }
    }
}
