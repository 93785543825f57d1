/*
 * Holds the PhysicalBody it is constructed with as the agent's physics module, and reports
 * PhysicsModule from Type().
 */
using Fentanor.AI.Core.Msa.Module;

namespace FentanorCore.AI.Core.Msa.Module.Physics
{
    /// <summary>The agent's physical body.</summary>
    [System.Serializable]
    public class PhysicalBody
    {
    }

    /// <summary>
    /// PhysicsModule: the agent's physical body.
    /// </summary>
    public class PhysicsModule : AbstractModule
    {
        private PhysicalBody _body = null;

        public PhysicsModule(PhysicalBody body)
        {
            _body = body;
        }

        /// <summary>
        /// All five lifecycle overrides are empty, so initializing, updating, pausing, resuming or
        /// resetting the module leaves the body untouched.
        /// </summary>
        public override void Initialize(Fentanor.AI.Core.Msa.Environment environment) { }
        public override void Update(Fentanor.AI.Core.Msa.Environment environment) { }
        public override void Pause() { }
        public override void Resume() { }
        public override void Reset() { }
        public override System.Type Type() { return typeof(PhysicsModule); }
    }
}
