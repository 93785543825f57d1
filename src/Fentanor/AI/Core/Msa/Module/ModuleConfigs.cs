using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>Bounds of the agent's body.</summary>
    [System.Serializable]
    public class Body
    {
        public float boundingSphereRadius = 0.5f;

        public float boundingBoxRadius = 0.5f;
    }

    /// <summary>What the agent sees: a distance and an angle of view around its direction.</summary>
    [System.Serializable]
    public class Vision
    {
        public float distance = 20f;

        /// <summary>
        /// 360 means a full circle around the agent.
        /// </summary>
        public float angle = 360f;
    }

    /// <summary>The locomotion engine: speeds (m/s, degrees/s), factors, terrain following.</summary>
    [System.Serializable]
    public class Engine
    {
        /// <summary>
        /// Capped by maxSpeed when moving; setting a pace overwrites it.
        /// </summary>
        public float targetSpeed = 3f;

        public float maxSpeed = 5f;

        public float speed = 0f;

        public float angularSpeed = 360f;

        public float accelerationFactor = 10f;

        /// <summary>
        /// Used while the speed is above the target, e.g. after a slower pace is set.
        /// </summary>
        public float deccelerationFactor = 10f;

        /// <summary>Distance under which a destination counts as reached.</summary>
        public float stopFactor = 0.1f;

        public bool useTerrainHeight = false;

        /// <summary>
        /// Without a terrain the height is left as it is, even when useTerrainHeight is set.
        /// </summary>
        public Terrain terrain = null;
    }

    /// <summary>Where the agent holds the smart objects it uses: anchors by label.</summary>
    [System.Serializable]
    public class SmartObjectInteractor
    {
        public List<string> anchorLabels = new List<string>();

        public List<Transform> anchors = new List<Transform>();
    }

    /// <summary>The sounds of the agent, by name.</summary>
    [System.Serializable]
    public class Audition
    {
        /// <summary>
        /// Matched by index to sfx: the name at i plays the clip at i.
        /// </summary>
        public List<string> sfxNames = new List<string>();

        public List<AudioClip> sfx = new List<AudioClip>();
    }

    [System.Serializable]
    public class AnimationCollection
    {
        public List<AnimatorWrapper> animatorWrappers = new List<AnimatorWrapper>();
    }

    /// <summary>A named pose of an animator: the bool parameter of that name is set while it is the pose.</summary>
    [System.Serializable]
    public class Pose
    {
        public string name = "";
    }

    [System.Serializable]
    public class AnimatorWrapper
    {
        public Animator animator = null;

        public List<Pose> poses = new List<Pose>();

        /// <summary>
        /// -1 means no pose; any out-of-range index reads as no pose name.
        /// </summary>
        internal int currentPose = -1;

        public string GetCurrentPoseName()
        {
            return currentPose >= 0 && currentPose < poses.Count ? poses[currentPose].name : null;
        }
    }

    /// <summary>How the agent finds its way: the key of its navigation support.</summary>
    [System.Serializable]
    public class Gps
    {
        /// <summary>
        /// An empty key means no support is looked up when the module initializes.
        /// </summary>
        public string navigationSupportKey = "";
    }

    /// <summary>GameObjects switched on while the agent is active and off while it is paused or removed.</summary>
    [System.Serializable]
    public class Activation
    {
        public List<GameObject> activated = new List<GameObject>();
    }

    /// <summary>The particle systems of the agent.</summary>
    [System.Serializable]
    public class Particles
    {
        public List<GameObject> particles = new List<GameObject>();
    }

    /// <summary>The agent's contact with other agents.</summary>
    [System.Serializable]
    public class Contact
    {
    }

    /// <summary>A perceived event, kept in blackboards.</summary>
    [System.Serializable]
    public class Stimulus
    {
        public string name = "";

        public float intensity = 0f;
    }
}
