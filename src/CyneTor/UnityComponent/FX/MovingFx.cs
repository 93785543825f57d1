/*
 * Keeps an effect's root object at a target agent's actor position plus an offset. Attach binds to
 * the target's locomotion module and repositions the object on every move event. Detach removes
 * that binding. Changing offset moves the object at once instead of waiting for the next move.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class MovingFx : IMovableFx
    {
        private GameObject _root;
        private LocomotionModule _locomotionModule;
        private Vector3 _offset = Vector3.zero;

        public MovingFx(Vector3 offset)
        {
            _offset = offset;
        }

        public Vector3 offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
                // When no target has been attached, the guard in OnTargetMoved makes this call do
                // nothing, so the new offset simply waits for the next Attach.
                OnTargetMoved(_locomotionModule);
            }
        }

        public void Attach(GameObject root, Agent target)
        {
            _root = root;

            // The root snaps to the actor position without the offset first. When a locomotion
            // module exists, the call below then adds the offset.
            if (target.actor != null)
                _root.transform.position = target.actor.position;

            _locomotionModule = target.GetModule<LocomotionModule>();
            if (_locomotionModule != null)
            {
                _locomotionModule.moved.Bind(OnTargetMoved);
                OnTargetMoved(_locomotionModule);
            }
        }

        public void Detach(Agent target)
        {
            // The module is looked up again from the agent, so Detach must receive the same agent
            // that was given to Attach.
            LocomotionModule locomotionModule = target.GetModule<LocomotionModule>();
            if (locomotionModule != null && locomotionModule.moved.HasCallback(OnTargetMoved))
                locomotionModule.moved.Unbind(OnTargetMoved);
        }

        protected virtual void OnTargetMoved(LocomotionModule locomotionModule)
        {
            // Any missing link, whether the root, the module, its owner or the owner's actor,
            // skips the update and leaves the object where it is.
            if (_root != null && locomotionModule != null && locomotionModule.owner != null && locomotionModule.owner.actor != null)
            {
                Vector3 position = locomotionModule.owner.actor.position;
                // For an actor at (2, 0, 5) and an offset of (0, 0.1, 0), the root is placed at
                // (2, 0.1, 5).
                position += _offset;
                _root.transform.position = position;
            }
        }
    }
}
