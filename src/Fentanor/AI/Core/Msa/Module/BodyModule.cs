/*
 * Keeps a pose the actor can be put back into. The constructor takes the pose, SetOriginFromActor
 * replaces it with the actor's current position and orientation, and Reset writes it back onto the
 * actor. The body bounds are only held and exposed, and Initialize, Update, Pause and Resume do
 * nothing.
 */
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// BodyModule: the agent's bounds and the origin it started from (where Reset puts it back).
    /// </summary>
    public class BodyModule : AbstractModule
    {
        private Body _body = null;

        private Vector3 _originPosition;

        private Quaternion _originRotation;

        public BodyModule(Vector3 position, Quaternion rotation, Body body)
        {
            _originPosition = position;
            _originRotation = rotation;
            _body = body;
        }

        public Body body { get { return _body; } }

        public Vector3 originPosition { get { return _originPosition; } }

        public Quaternion originRotation { get { return _originRotation; } }

        public void SetOriginFromActor()
        {
            // Without an actor the stored origin stays as it was, so calling this too early has no
            // effect.
            if (actor == null) return;
            _originPosition = actor.position;
            _originRotation = actor.orientation;
        }

        public override void Initialize(Environment environment)
        {
        }

        public override void Update(Environment environment)
        {
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            // Before an actor is attached, Reset leaves everything untouched; the origin is
            // applied only once an actor exists.
            if (actor == null) return;
            actor.position = _originPosition;
            actor.orientation = _originRotation;
        }

        public override global::System.Type Type()
        {
            return typeof(BodyModule);
        }
    }
}
