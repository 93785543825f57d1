/*
 * Wraps a scene GameObject so that agent code reads and sets its position and rotation through one
 * object. Every accessor tolerates a null GameObject: reads fall back to a zero position and an
 * identity rotation, and writes are dropped. LookAt yaws the object toward a point on the
 * horizontal plane and then raises completeLookAt.
 */
using Signal;
using UnityEngine;

namespace Fentanor.AI.Core
{
    /// <summary>
    /// Actor is the body of an agent in the scene: it mirrors the transform of its GameObject.
    /// </summary>
    public class Actor
    {
        private GameObject _gameObject = null;

        private Signal<Actor> _completeLookAt = new Signal<Actor>();

        public Actor(GameObject go)
        {
            _gameObject = go;
        }

        public GameObject gameObject
        {
            get
            {
                return _gameObject;
            }
        }

        public Transform transform
        {
            get
            {
                // Returns null when there is no GameObject, so callers of transform must check it,
                // unlike the position and orientation accessors.
                return _gameObject != null ? _gameObject.transform : null;
            }
        }

        public Vector3 position
        {
            get
            {
                return _gameObject != null ? _gameObject.transform.position : Vector3.zero;
            }
            set
            {
                if (_gameObject != null) _gameObject.transform.position = value;
            }
        }

        public Quaternion orientation
        {
            get
            {
                return _gameObject != null ? _gameObject.transform.rotation : Quaternion.identity;
            }
            set
            {
                if (_gameObject != null) _gameObject.transform.rotation = value;
            }
        }

        public Vector3 direction
        {
            get
            {
                // The forward axis rotated by the current orientation; with no GameObject the
                // orientation is identity, so this gives Vector3.forward.
                return orientation * Vector3.forward;
            }
        }

        public Signal<Actor> completeLookAt
        {
            get
            {
                return _completeLookAt;
            }
        }

        /// <summary>
        /// Turns the actor toward the target on the horizontal plane.
        /// </summary>
        public void LookAt(ref Vector3 target)
        {
            Vector3 forward = target - position;
            // Zeroing y keeps the actor upright, so a target above or below it only turns it
            // around the vertical axis. Example: an actor at the origin and a target at (3, 5, 4)
            // give forward (3, 0, 4).
            forward.y = 0f;
            // A target straight above, straight below or at the actor's own spot flattens to a
            // zero vector, which LookRotation cannot turn into a rotation, so the orientation is
            // left unchanged.
            if (forward.sqrMagnitude > 0f) orientation = Quaternion.LookRotation(forward);
            // completeLookAt is raised even when the rotation was skipped or there is no
            // GameObject.
            _completeLookAt.Execute(this);
        }
    }
}
