using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace FentanorCore.AI.Core.Msa.Module.Physics
{
    /// <summary>The agent's physical body: its mass and whether gravity pulls it.</summary>
    [System.Serializable]
    public class PhysicalBody
    {
        public float mass = 1f;

        public bool useGravity = false;
    }

    /// <summary>
    /// PhysicsModule moves the actor by its velocity at each step, pulled down by gravity when asked,
    /// never under the ground level it started on.
    /// </summary>
    public class PhysicsModule : AbstractModule
    {
        private PhysicalBody _body = null;

        private float _groundLevel = 0f;

        public Vector3 velocity = Vector3.zero;

        public PhysicsModule(PhysicalBody body)
        {
            _body = body;
        }

        public PhysicalBody body { get { return _body; } }

        /// <summary>Adds an impulse: a change of momentum divided by the mass.</summary>
        public void AddImpulse(Vector3 impulse)
        {
            velocity += impulse / Mathf.Max(_body.mass, 0.0001f);
        }

        public override void Initialize(Fentanor.AI.Core.Msa.Environment environment)
        {
            if (actor != null) _groundLevel = actor.position.y;
        }

        public override void Update(Fentanor.AI.Core.Msa.Environment environment)
        {
            if (actor == null) return;
            float deltaTime = environment.updateDeltaTime;
            if (_body.useGravity) velocity += new Vector3(0f, -9.81f, 0f) * deltaTime;
            if (velocity.sqrMagnitude == 0f) return;
            Vector3 position = actor.position + velocity * deltaTime;
            if (position.y < _groundLevel)
            {
                position.y = _groundLevel;
                velocity = new Vector3(velocity.x, 0f, velocity.z);
            }
            actor.position = position;
        }

        public override void Pause() { }
        public override void Resume() { }
        public override void Reset() { velocity = Vector3.zero; }
        public override System.Type Type() { return typeof(PhysicsModule); }
    }
}
