/*
 * Defines a one-shot animation effect applied while an agent moves to cover. Check is polled with
 * path progress and the agent's animation, strafing and archetype modules; cancel rules mark the
 * effect spent without acting, distance rules only defer it, and once it passes it fires its
 * animator triggers and bools and marks itself spent. Clone copies settings, lists and the spent
 * flag into fresh lists.
 */
using System.Collections.Generic;

using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Enum;
using CyneTor.AiModule;

using UnityEngine;

namespace CyneTor.Type {
    [System.Serializable]
    public class MoveCoverEffect : System.ICloneable {
        /// <summary>
        /// Each entry is a comma-separated set of parameter names; Check picks one at random per
        /// entry.
        /// </summary>
        public List<string> triggers = new List<string> ();
        public List<string> positives = new List<string> ();
        public List<string> negatives = new List<string> ();
        public List<string> cancelTagsIfExist = new List<string> ();
        public List<string> cancelTagsIfNotExist = new List<string> ();
        public float distance;
        public PathChecker pathChecker;
        public bool cancelIfStrafing;
        public bool cancelIfNotStrafing;
        [Header ("Check Small Path")]
        public bool checkSmallPath;
        public float smallPathDistance;
        [Header ("Check Long Path")]
        public bool checkLongPath;
        public float longPathDistance;

        /// <summary>
        /// Set on the first pass or on a cancel; while set, Check returns false.
        /// </summary>
        [HideInInspector]
        public bool triggered;

        public MoveCoverEffect () { }

        public bool Check (float distanceFromDestination, float completeDistance, int nodeCount, AnimationModule animationModule, StrafingModule strafingModule, ArchetypeModule archetypeModule) {
            if (triggered) {
                return (false);
            }
            if (cancelIfStrafing && strafingModule.isStrafing) {
                triggered = true;
                return false;
            }
            if (cancelIfNotStrafing && !strafingModule.isStrafing) {
                triggered = true;
                return false;
            }
            for (int i = 0; i < cancelTagsIfExist.Count; i++) {
                if (archetypeModule.HasTag (cancelTagsIfExist[i])) {
                    triggered = true;
                    return false;
                }
            }
            for (int i = 0; i < cancelTagsIfNotExist.Count; i++) {
                if (!archetypeModule.HasTag (cancelTagsIfNotExist[i])) {
                    triggered = true;
                    return false;
                }
            }
            // The small-path rule cancels when the path has more than one node or reaches
            // smallPathDistance; the long-path rule cancels when it is no longer than
            // longPathDistance.
            if (checkSmallPath) {
                if (nodeCount > 1 || completeDistance >= smallPathDistance) {
                    triggered = true;
                    return false;
                }
            }
            if (checkLongPath) {
                if (completeDistance <= longPathDistance) {
                    triggered = true;
                    return false;
                }
            }
            // These distance gates return false without marking the effect, so later calls retry.
            // AtStart waits until the travelled distance, completeDistance minus
            // distanceFromDestination, reaches distance: with 10 total, 7 left and distance 5,
            // only 3 is covered, so it waits. AtEnd waits until within distance of the
            // destination; any other value skips the gate.
            if (pathChecker == PathChecker.AtStart) {
                if ((completeDistance - distanceFromDestination) < distance) {
                    return false;
                }
            } else if (pathChecker == PathChecker.AtEnd) {
                if (distanceFromDestination > distance) {
                    return false;
                }
            }

            for (int i = 0; i < triggers.Count; i++) {
                // Example: an entry "A,B" fires either A or B with equal odds, since the integer
                // Random.Range excludes its upper bound.
                var tab = triggers[i].Split (',');
                animationModule.Trigger (tab[Random.Range (0, tab.Length)]);
            }

            for (int i = 0; i < positives.Count; i++) {
                var tab = positives[i].Split (',');
                animationModule.SetBool (tab[Random.Range (0, tab.Length)], true);
            }

            for (int i = 0; i < negatives.Count; i++) {
                var tab = negatives[i].Split (',');
                animationModule.SetBool (tab[Random.Range (0, tab.Length)], false);
            }

            triggered = true;
            return (true);
        }

        /// <summary>
        /// Lists are copied into new instances, so editing the clone's lists leaves this one
        /// untouched; the string entries themselves are shared.
        /// </summary>
        public object Clone () {
            var clone = new MoveCoverEffect ();

            clone.distance = this.distance;
            clone.pathChecker = pathChecker;

            clone.triggers = new List<string> ();
            clone.positives = new List<string> ();
            clone.negatives = new List<string> ();
            clone.cancelTagsIfExist = new List<string> ();
            clone.cancelTagsIfNotExist = new List<string> ();

            clone.cancelIfStrafing = cancelIfStrafing;
            clone.cancelIfNotStrafing = cancelIfNotStrafing;
            clone.checkSmallPath = checkSmallPath;
            clone.smallPathDistance = smallPathDistance;
            clone.checkLongPath = checkLongPath;
            clone.longPathDistance = longPathDistance;

            clone.triggered = triggered;

            for (int i = 0; i < this.triggers.Count; i++) {
                clone.triggers.Add (triggers[i]);
            }

            for (int i = 0; i < this.positives.Count; i++) {
                clone.positives.Add (positives[i]);
            }

            for (int i = 0; i < this.negatives.Count; i++) {
                clone.negatives.Add (negatives[i]);
            }

            for (int i = 0; i < this.cancelTagsIfExist.Count; i++) {
                clone.cancelTagsIfExist.Add (cancelTagsIfExist[i]);
            }

            for (int i = 0; i < this.cancelTagsIfNotExist.Count; i++) {
                clone.cancelTagsIfNotExist.Add (cancelTagsIfNotExist[i]);
            }

            return clone;
        }
    }
}
