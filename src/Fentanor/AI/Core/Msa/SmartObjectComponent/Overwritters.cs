using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.AI.Core.Msa.SmartObjectComponent
{
    /// <summary>
    /// The animation clips a smart object puts on the animators of the agent using it.
    /// </summary>
    [System.Serializable]
    public class AnimationOverwritter
    {
        public List<AnimatorOverwritter> animatorOverwritter = new List<AnimatorOverwritter>();
    }

    /// <summary>
    /// For one animator of the agent (animatorId), the clips to play in place of the named animations.
    /// </summary>
    [System.Serializable]
    public class AnimatorOverwritter
    {
        /// <summary>
        /// The animator index passed to the agent's AnimationModule.
        /// </summary>
        public int animatorId = 0;

        /// <summary>
        /// Paired with animationClip by index; entries beyond the shorter list are ignored.
        /// </summary>
        public List<string> animationName = new List<string>();

        public List<AnimationClip> animationClip = new List<AnimationClip>();

        /// <summary>
        /// Filled during activation with what each override returned, by the same index, and
        /// emptied afterwards.
        /// </summary>
        private List<AnimationClip> _originalClip = new List<AnimationClip>();

        internal List<AnimationClip> originalClip { get { return _originalClip; } }
    }

    /// <summary>
    /// The sounds a smart object gives the agent using it, by name.
    /// </summary>
    [System.Serializable]
    public class SoundOverwritter
    {
        /// <summary>
        /// Paired with soundClip by index.
        /// </summary>
        public List<string> soundName = new List<string>();

        public List<AudioClip> soundClip = new List<AudioClip>();
    }
}
