/*
 * Advances an actor on each module update. While a destination is set and the module is not
 * stopped, Move eases engine.speed toward the capped target speed, steps the actor on the
 * horizontal plane, and on arrival either picks the next path node or ends with
 * destinationReached. Turning is handled apart from moving: a transform to face overrides a
 * one-shot LookAt, and without either the actor turns toward its destination as it walks. The
 * Engine object is shared state: currentPace writes its targetSpeed and Stop zeroes its speed.
 * Listeners of waypointChanged may redirect the module, and Arrive checks for that.
 */
using System.Collections.Generic;
using Fentanor.Collection;
using Fentanor.Type;
using Signal;
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// LocomotionModule moves the actor toward its destination, or along a path node by node, at the
    /// engine's speed (accelerating toward targetSpeed, capped by maxSpeed), turning at angularSpeed.
    /// A path is followed from its first node along the edges (an unlocked one, not back to the node just
    /// left unless it is the only one, at random among several); a node counts as reached within its
    /// "navZoneSize" unless it has "breakSmoothness". Stop() halts it until Restore().
    /// </summary>
    public class LocomotionModule : AbstractModule
    {
        private Engine _engine = null;

        /// <summary>
        /// Set by Stop and cleared only by Restore. While it is set, MoveTo and FollowPath still
        /// record a destination, but running stays false.
        /// </summary>
        private bool _stopped = false;

        /// <summary>
        /// False together with a stored _destination means the module is idle; the old value is
        /// simply ignored.
        /// </summary>
        private bool _hasDestination = false;

        private Vector3 _destination = Vector3.zero;

        private Graph<Vector3> _currentPath = null;

        private GraphNode<Vector3> _currentNode = null;

        /// <summary>
        /// The node left last; NextNode avoids stepping straight back to it.
        /// </summary>
        private GraphNode<Vector3> _previousNode = null;

        /// <summary>
        /// One-shot request from LookAt, cleared once the actor faces the target.
        /// </summary>
        private bool _looking = false;

        private Vector3 _lookTarget = Vector3.zero;

        /// <summary>
        /// 0 means turn at the engine's angularSpeed; it also sets the speed used to face
        /// _moveLookingAt.
        /// </summary>
        private float _lookSpeed = 0f;

        /// <summary>
        /// When set, this transform is faced on every update, even while not moving, and any
        /// pending LookAt waits until it is cleared.
        /// </summary>
        private Transform _moveLookingAt = null;

        private Pace _currentPace = null;

        private Signal<LocomotionModule> _destinationReached = new Signal<LocomotionModule>();

        private Signal<LocomotionModule> _moved = new Signal<LocomotionModule>();

        private Signal<LocomotionModule> _lookedAt = new Signal<LocomotionModule>();

        private Signal<LocomotionModule, Pace> _paceChanged = new Signal<LocomotionModule, Pace>();

        private Signal<LocomotionModule, GraphNode<Vector3>> _waypointChanged = new Signal<LocomotionModule, GraphNode<Vector3>>();

        private Signal<LocomotionModule, EnvironmentRoom, EnvironmentRoom> _roomChanged = new Signal<LocomotionModule, EnvironmentRoom, EnvironmentRoom>();

        public LocomotionModule(Engine engine)
        {
            _engine = engine;
        }

        public Engine engine { get { return _engine; } }

        public bool running { get { return _hasDestination && !_stopped; } }

        public Vector3 destination { get { return _destination; } }

        public Graph<Vector3> currentPath { get { return _currentPath; } }

        public Pace currentPace
        {
            get
            {
                return _currentPace;
            }
            set
            {
                // Assigning the same pace is ignored, so paceChanged fires only on a real change.
                // A null pace still fires the signal but leaves the engine's targetSpeed as it
                // was.
                if (_currentPace == value) return;
                _currentPace = value;
                if (value != null) _engine.targetSpeed = value.speed;
                _paceChanged.Execute(this, value);
            }
        }

        public Signal<LocomotionModule> destinationReached { get { return _destinationReached; } }

        public Signal<LocomotionModule> moved { get { return _moved; } }

        public Signal<LocomotionModule> lookedAt { get { return _lookedAt; } }

        public Signal<LocomotionModule, Pace> paceChanged { get { return _paceChanged; } }

        public Signal<LocomotionModule, GraphNode<Vector3>> waypointChanged { get { return _waypointChanged; } }

        public Signal<LocomotionModule, EnvironmentRoom, EnvironmentRoom> roomChanged { get { return _roomChanged; } }

        public void MoveTo(Vector3 position)
        {
            // Clearing the path makes Move and Arrive treat the position as a single final point.
            _currentPath = null;
            _destination = position;
            _hasDestination = true;
        }

        /// <summary>
        /// Follows the nodes of the path from its first one.
        /// </summary>
        public void FollowPath(Graph<Vector3> path)
        {
            // A null or empty path leaves the current movement untouched.
            if (path == null || path.Nodes.Count == 0) return;
            _currentPath = path;
            _currentNode = path.First();
            // With no previous node yet, NextNode may pick any neighbour of the first node.
            _previousNode = null;
            _destination = _currentNode.content;
            _hasDestination = true;
        }

        public void StopCurrentPath()
        {
            _currentPath = null;
            // Unlike Stop, this keeps engine.speed and does not block later moves.
            _hasDestination = false;
        }

        public void Stop()
        {
            _stopped = true;
            _hasDestination = false;
            _currentPath = null;
            // Speed drops to zero at once instead of decelerating, so a resumed move accelerates
            // from rest.
            _engine.speed = 0f;
        }

        public void Restore()
        {
            _stopped = false;
        }

        public void LookAt(Vector3 position, float speed = 0f)
        {
            _lookTarget = position;
            _lookSpeed = speed;
            _looking = true;
        }

        public void LookAt(Agent agent)
        {
            // Takes the agent's position at this moment; the turn does not follow the agent
            // afterwards.
            if (agent != null && agent.actor != null) LookAt(agent.actor.position);
        }

        /// <summary>
        /// While moving, the actor faces the target instead of its way; null switches it off.
        /// </summary>
        public void ToggleMoveLookingAt(Transform target)
        {
            _moveLookingAt = target;
        }

        public override void Initialize(Environment environment)
        {
        }

        public override void Update(Environment environment)
        {
            if (actor == null) return;
            // Movement runs before turning, so this update's turn starts from the position just
            // reached.
            float deltaTime = environment.updateDeltaTime;
            if (running) Move(deltaTime);
            if (_moveLookingAt != null) Turn(_moveLookingAt.position, _lookSpeed, deltaTime);
            else if (_looking && Turn(_lookTarget, _lookSpeed, deltaTime))
            {
                _looking = false;
                _lookedAt.Execute(this);
            }
        }

        private void Move(float deltaTime)
        {
            // Speed moves toward min(targetSpeed, maxSpeed) by at most the acceleration or
            // deceleration factor per second. For example, speed 0, target 3, accelerationFactor
            // 10 and deltaTime 0.1 give 1 this step, then 2, then 3.
            float target = Mathf.Min(_engine.targetSpeed, _engine.maxSpeed);
            if (_engine.speed < target) _engine.speed = Mathf.Min(target, _engine.speed + _engine.accelerationFactor * deltaTime);
            else _engine.speed = Mathf.Max(target, _engine.speed - _engine.deccelerationFactor * deltaTime);

            Vector3 position = actor.position;
            Vector3 way = _destination - position;
            // The height difference is ignored, so a destination above or below the actor counts
            // by horizontal distance only.
            way.y = 0f;
            float distance = way.magnitude;
            float step = _engine.speed * deltaTime;
            // Snaps onto the destination when this step would overshoot it or it lies within
            // stopFactor. For example, speed 3 and deltaTime 0.1 give a step of 0.3, so from 0.25
            // away the actor snaps.
            if (distance <= Mathf.Max(step, _engine.stopFactor))
            {
                position = new Vector3(_destination.x, position.y, _destination.z);
                actor.position = Grounded(position);
                _moved.Execute(this);
                Arrive();
                return;
            }
            // On a path, a node's navZoneSize radius lets it count as reached early, without
            // moving this step, so the actor cuts the corner. breakSmoothness forces the exact
            // snap above instead.
            if (_currentPath != null && !_currentNode.DataContainer.Get<bool>("breakSmoothness", false) && distance <= _currentNode.DataContainer.Get<float>("navZoneSize", 0f))
            {
                Arrive();
                return;
            }
            // Faces the way ahead only when no other turn is requested, at the engine's
            // angularSpeed.
            if (_moveLookingAt == null && !_looking) Turn(_destination, 0f, deltaTime);
            // The check above guarantees that distance is greater than 0, so way / distance is a
            // unit direction.
            actor.position = Grounded(position + way / distance * step);
            _moved.Execute(this);
        }

        private void Arrive()
        {
            if (_currentPath != null)
            {
                // These are saved before waypointChanged fires because a listener may call
                // FollowPath, MoveTo or Stop. If the path or node changed, that new instruction
                // stands and this arrival ends here.
                Graph<Vector3> path = _currentPath;
                GraphNode<Vector3> reached = _currentNode;
                _waypointChanged.Execute(this, reached);
                if (_currentPath != path || _currentNode != reached) return;
                // With no next node the path is finished, and control falls through to the final
                // arrival below.
                GraphNode<Vector3> next = NextNode(reached);
                if (next != null)
                {
                    _previousNode = reached;
                    _currentNode = next;
                    _destination = next.content;
                    return;
                }
            }
            _hasDestination = false;
            _currentPath = null;
            _destinationReached.Execute(this);
        }

        private GraphNode<Vector3> NextNode(GraphNode<Vector3> node)
        {
            // Candidates are distinct, unlocked neighbours other than the node just left, each
            // equally likely. For example, a node linked to A, B and the previous node picks A or
            // B with even odds.
            var candidates = new List<GraphNode<Vector3>>();
            for (int i = 0; i < node.Edges.Count; i++)
            {
                GraphNode<Vector3> end = node.Edges[i].endNode;
                if (end != null && !end.locked && end != _previousNode && !candidates.Contains(end)) candidates.Add(end);
            }
            // Backtracking is a last resort: at a dead end the actor turns back instead of ending
            // the path, as long as the previous node is unlocked and linked.
            if (candidates.Count == 0 && _previousNode != null && !_previousNode.locked && node.Edges.Exists(e => e.endNode == _previousNode)) return _previousNode;
            // Random.Range with int bounds excludes the upper bound, so the indices 0 to Count-1
            // can all be picked.
            return candidates.Count == 0 ? null : candidates[Random.Range(0, candidates.Count)];
        }

        private Vector3 Grounded(Vector3 position)
        {
            // Without terrain following, the given height is kept, which in Move is the actor's
            // current height.
            if (!_engine.useTerrainHeight || _engine.terrain == null) return position;
            return new Vector3(position.x, TerrainUtils.GetHeight(_engine.terrain, position.x, position.z, true), position.z);
        }

        /// <summary>
        /// Turns the actor toward the target on the horizontal plane; true once facing it.
        /// </summary>
        private bool Turn(Vector3 target, float speed, float deltaTime)
        {
            Vector3 forward = target - actor.position;
            forward.y = 0f;
            // A target at the actor's own spot counts as already faced, which avoids a direction
            // of zero length.
            if (forward.sqrMagnitude < 1e-8f) return true;
            Vector3 current = actor.direction;
            // Atan2(x, z) gives the yaw about the up axis measured from +Z, which is the angle
            // AngleAxis around Vector3.up expects.
            float currentYaw = (float)global::System.Math.Atan2(current.x, current.z) * Mathf.Rad2Deg;
            float wantedYaw = (float)global::System.Math.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
            // Wraps the difference into [-180, 180) so the shorter way round is taken. For
            // example, current 170 and wanted -170 give 20, not -340.
            float delta = ((wantedYaw - currentYaw) % 360f + 540f) % 360f - 180f;
            float maxAngle = (speed > 0f ? speed : _engine.angularSpeed) * deltaTime;
            // Within this step's allowance, or below 0.01 degrees, the yaw is set exactly instead
            // of stepping past the target.
            if (Mathf.Abs(delta) <= maxAngle || Mathf.Abs(delta) < 0.01f)
            {
                actor.orientation = Quaternion.AngleAxis(wantedYaw, Vector3.up);
                return true;
            }
            // Otherwise the actor turns by the full allowance toward the target; only the yaw is
            // rebuilt, so pitch and roll are dropped.
            actor.orientation = Quaternion.AngleAxis(currentYaw + Mathf.Sign(delta) * maxAngle, Vector3.up);
            return false;
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            // Stop followed by Restore clears the destination, path and speed while leaving the
            // module able to move again.
            Stop();
            Restore();
            _looking = false;
        }

        public override global::System.Type Type()
        {
            return typeof(LocomotionModule);
        }
    }
}
