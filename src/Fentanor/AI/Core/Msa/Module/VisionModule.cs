/*
 * Each Update rebuilds two parallel lists holding the ids and the distances of the other agents
 * this agent sees, nearest first. The lists stay empty until the first Update and after Reset. An
 * agent is seen when it is within the vision distance, within half the view angle on either side
 * of the actor's direction, and not hidden by the occluder. IsOnSight returns an agent's position
 * in that order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// VisionModule lists, at each step, the agents within its distance and angle of view that no
    /// occluder hides (the one of the agent's room, else the environment's), nearest first.
    /// </summary>
    public class VisionModule : AbstractModule
    {
        private Vision _vision = null;

        private List<uint> _nearAgentsId = new List<uint>();

        private List<float> _nearAgentsDistance = new List<float>();

        public VisionModule(Vision vision)
        {
            _vision = vision;
        }

        public Vision vision { get { return _vision; } }

        public List<uint> nearAgentsId { get { return _nearAgentsId; } }

        public List<float> nearAgentsDistance { get { return _nearAgentsDistance; } }

        /// <summary>
        /// The agent's rank among the seen agents, -1 when unseen.
        /// </summary>
        public int IsOnSight(Agent agent)
        {
            return agent == null ? -1 : _nearAgentsId.IndexOf(agent.id);
        }

        public override void Initialize(Environment environment)
        {
        }

        public override void Update(Environment environment)
        {
            // The lists are cleared first, so an agent without an actor ends the step with no one
            // in sight.
            _nearAgentsId.Clear();
            _nearAgentsDistance.Clear();
            if (actor == null) return;
            Vector3 position = actor.position;
            Vector3 direction = actor.direction;
            // The full angle is split evenly on both sides of the direction: an angle of 90
            // accepts agents up to 45 degrees off the direction.
            float halfAngle = _vision.angle * 0.5f;
            var seen = new List<KeyValuePair<float, uint>>();
            // The occluder of the agent's current room takes precedence over the environment's.
            Navmesh.Occluder occluder = _owner.currentRoom != null && _owner.currentRoom.occluder != null ? _owner.currentRoom.occluder : environment.occluder;
            List<Agent> agents = environment.agents;
            for (int i = 0; i < agents.Count; i++)
            {
                Agent other = agents[i];
                if (other == _owner || other.actor == null) continue;
                Vector3 toOther = other.actor.position - position;
                float distance = toOther.magnitude;
                if (distance > _vision.distance) continue;
                // With a half-angle of 180 or more the angle test is skipped, and an agent at
                // distance 0 is always in angle; skipping it also avoids dividing by zero. The
                // clamp keeps rounding from pushing the dot product outside the range Acos
                // accepts. Example: direction (0,0,1) and toOther (1,0,1) give a cosine of about
                // 0.707, which is 45 degrees, so the agent is seen with an angle of 90 because 45
                // is not greater than 45.
                if (halfAngle < 180f && distance > 0f && Mathf.Acos(Mathf.Clamp(Vector3.Dot(direction.normalized, toOther / distance), -1f, 1f)) * Mathf.Rad2Deg > halfAngle) continue;
                if (occluder != null && occluder.IsOccluded(position, other.actor.position)) continue;
                seen.Add(new KeyValuePair<float, uint>(distance, other.id));
            }
            // Sorting by distance puts the nearest agent first; List.Sort is not stable, so the
            // order of agents at equal distances is not fixed.
            seen.Sort((a, b) => a.Key.CompareTo(b.Key));
            for (int i = 0; i < seen.Count; i++)
            {
                _nearAgentsId.Add(seen[i].Value);
                _nearAgentsDistance.Add(seen[i].Key);
            }
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            _nearAgentsId.Clear();
            _nearAgentsDistance.Clear();
        }

        public override global::System.Type Type()
        {
            return typeof(VisionModule);
        }
    }
}
