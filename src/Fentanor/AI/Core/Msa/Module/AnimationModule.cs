/*
 * Sets parameters, triggers and poses on all animators of an AnimationCollection, keeps clip
 * overrides per animator, and calls back when a state is left. Initialize binds StateExitHandler
 * to the StateMachineWatcher of each animator present at that time; without that call no exit
 * callback or animationEnded ever fires. Each exit then goes through Call, first over the state
 * table and then over the clip table, running every entry whose key matches the exited state.
 * Animators that are null get no calls, but pose indexes and override records are still kept for
 * them.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module.Animation;
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// AnimationModule drives the agent's animators (parameters, poses, clips put in place of others) and
    /// calls back when a state, or the state playing a clip, is left.
    /// </summary>
    public class AnimationModule : AbstractModule
    {
        private AnimationCollection _animationCollection = null;

        /// <summary>
        /// Trigger names that Trigger ignores until UnlockTrigger or Reset removes them.
        /// </summary>
        private List<string> _lockedTriggers = new List<string>();

        /// <summary>
        /// Callbacks by state name; Bind keeps each list free of duplicates.
        /// </summary>
        private Dictionary<string, List<global::System.Action<AnimationModule, int, string>>> _stateEnded = new Dictionary<string, List<global::System.Action<AnimationModule, int, string>>>();

        /// <summary>
        /// Same shape as _stateEnded, filled by BindAnimationClipEnded and matched against state
        /// names in the same way.
        /// </summary>
        private Dictionary<string, List<global::System.Action<AnimationModule, int, string>>> _clipEnded = new Dictionary<string, List<global::System.Action<AnimationModule, int, string>>>();

        /// <summary>
        /// One table per animator wrapper, at the same index, recording the clip currently put in
        /// place of each animation name.
        /// </summary>
        private Dictionary<string, AnimationClip>[] _overrides = null;

        private global::Signal.Signal<AnimationModule, int, string> _poseChanged = new global::Signal.Signal<AnimationModule, int, string>();

        private global::Signal.Signal<AnimationModule, int, string> _animationChanged = new global::Signal.Signal<AnimationModule, int, string>();

        private global::Signal.Signal<AnimationModule, int, string> _animationEnded = new global::Signal.Signal<AnimationModule, int, string>();

        public AnimationModule(AnimationCollection collection)
        {
            _animationCollection = collection;
            // Sized from the wrapper count at construction, so OverrideClip rejects indexes of
            // wrappers added to the collection afterwards.
            _overrides = new Dictionary<string, AnimationClip>[collection.animatorWrappers.Count];
            for (int i = 0; i < _overrides.Length; i++) _overrides[i] = new Dictionary<string, AnimationClip>();
        }

        public AnimationCollection animationCollection { get { return _animationCollection; } }

        /// <summary>(module, animator index, pose name)</summary>
        public global::Signal.Signal<AnimationModule, int, string> poseChanged { get { return _poseChanged; } }

        /// <summary>(module, animator index, trigger name)</summary>
        public global::Signal.Signal<AnimationModule, int, string> animationChanged { get { return _animationChanged; } }

        /// <summary>(module, state hash, state name)</summary>
        public global::Signal.Signal<AnimationModule, int, string> animationEnded { get { return _animationEnded; } }

        public void Trigger(string name)
        {
            // Checked before any animator is touched, so a locked trigger also fires no
            // animationChanged.
            if (_lockedTriggers.Contains(name)) return;
            List<AnimatorWrapper> wrappers = _animationCollection.animatorWrappers;
            for (int i = 0; i < wrappers.Count; i++)
            {
                if (wrappers[i].animator == null) continue;
                wrappers[i].animator.SetTrigger(name);
                // Fires once per animator that received the trigger: with three non-null
                // animators, three events with indexes 0, 1 and 2.
                _animationChanged.Execute(this, i, name);
            }
        }

        public void LockTrigger(string name)
        {
            if (!_lockedTriggers.Contains(name)) _lockedTriggers.Add(name);
        }

        public void UnlockTrigger(string name)
        {
            _lockedTriggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            // Hashes the name once and reuses it for every animator.
            SetBool(Animator.StringToHash(name), value);
        }

        public void SetBool(int hash, bool value)
        {
            foreach (Animator animator in Animators()) animator.SetBool(hash, value);
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Animator.StringToHash(name), value);
        }

        public void SetFloat(int hash, float value)
        {
            foreach (Animator animator in Animators()) animator.SetFloat(hash, value);
        }

        public void SetInteger(string name, int value)
        {
            // Unlike SetBool and SetFloat, passes the name itself to each animator instead of a
            // hash.
            foreach (Animator animator in Animators()) animator.SetInteger(name, value);
        }

        /// <summary>
        /// Makes the pose of that name the current one on the animators that have it: its bool parameter
        /// is set, the previous pose's cleared.
        /// </summary>
        public void SwitchPose(string pose)
        {
            List<AnimatorWrapper> wrappers = _animationCollection.animatorWrappers;
            for (int i = 0; i < wrappers.Count; i++)
            {
                AnimatorWrapper wrapper = wrappers[i];
                // Poses are looked up by name in this wrapper's own list; -1 means the animator
                // has no such pose.
                int index = wrapper.poses.FindIndex(p => p.name == pose);
                // Animators without the pose, or already in it, are left alone and raise no
                // poseChanged.
                if (index == -1 || index == wrapper.currentPose) continue;
                // A negative currentPose means no pose was set yet; otherwise the old pose's bool
                // is cleared first so only one pose bool stays true.
                if (wrapper.animator != null && wrapper.currentPose >= 0) wrapper.animator.SetBool(wrapper.GetCurrentPoseName(), false);
                // Updated even when the animator is null, so the wrapper's pose stays in step with
                // the others.
                wrapper.currentPose = index;
                if (wrapper.animator != null) wrapper.animator.SetBool(pose, true);
                _poseChanged.Execute(this, i, pose);
            }
        }

        /// <summary>
        /// Plays the clip in place of the named animation on that animator; gives the clip it replaces.
        /// </summary>
        public AnimationClip OverrideClip(int animatorId, string animationName, AnimationClip clip)
        {
            // An out-of-range index changes nothing and returns null.
            if (animatorId < 0 || animatorId >= _overrides.Length) return null;
            AnimationClip previous;
            // previous stays null when no clip was recorded for that name.
            _overrides[animatorId].TryGetValue(animationName, out previous);
            // A null clip removes the record, and the controller below gets null for that name
            // too.
            if (clip == null) _overrides[animatorId].Remove(animationName);
            else _overrides[animatorId][animationName] = clip;
            Animator animator = _animationCollection.animatorWrappers[animatorId].animator;
            if (animator != null && animator.runtimeAnimatorController != null)
            {
                // The first override wraps the animator's controller in a new
                // AnimatorOverrideController; later calls find that wrapper through this cast and
                // reuse it.
                AnimatorOverrideController controller = animator.runtimeAnimatorController as AnimatorOverrideController;
                if (controller == null)
                {
                    controller = new AnimatorOverrideController();
                    controller.runtimeAnimatorController = animator.runtimeAnimatorController;
                    animator.runtimeAnimatorController = controller;
                }
                // Written only when the animator has a controller; otherwise the clip is just
                // recorded in _overrides.
                controller[animationName] = clip;
            }
            return previous;
        }

        public void BindAnimationStateEnded(string state, global::System.Action<AnimationModule, int, string> callback)
        {
            Bind(_stateEnded, state, callback);
        }

        public void UnbindAnimationStateEnded(string state, global::System.Action<AnimationModule, int, string> callback)
        {
            Unbind(_stateEnded, state, callback);
        }

        public bool HasAnimationStateEnded(string state, global::System.Action<AnimationModule, int, string> callback)
        {
            return Has(_stateEnded, state, callback);
        }

        /// <summary>
        /// Calls back when the state playing the clip (named after it) is left.
        /// </summary>
        public void BindAnimationClipEnded(string clip, float normalizedTime, global::System.Action<AnimationModule, int, string> callback)
        {
            // The key is matched by Call against the exited state's name, so the callback runs
            // only when a state whose name equals the clip name is left.
            Bind(_clipEnded, clip, callback);
        }

        public void UnbindAnimationClipEnded(string clip, global::System.Action<AnimationModule, int, string> callback)
        {
            Unbind(_clipEnded, clip, callback);
        }

        public bool HasAnimationClipEnded(string clip, global::System.Action<AnimationModule, int, string> callback)
        {
            return Has(_clipEnded, clip, callback);
        }

        private static void Bind(Dictionary<string, List<global::System.Action<AnimationModule, int, string>>> table, string name, global::System.Action<AnimationModule, int, string> callback)
        {
            List<global::System.Action<AnimationModule, int, string>> callbacks;
            // Dictionary lookup throws on a null name here, whereas Unbind and Has return quietly
            // for null.
            if (!table.TryGetValue(name, out callbacks))
            {
                callbacks = new List<global::System.Action<AnimationModule, int, string>>();
                table[name] = callbacks;
            }
            // Binding the same callback twice under one name throws; the same callback under
            // different names is allowed.
            if (callbacks.Contains(callback)) throw new global::System.Exception("This callback already exists.");
            callbacks.Add(callback);
        }

        private static void Unbind(Dictionary<string, List<global::System.Action<AnimationModule, int, string>>> table, string name, global::System.Action<AnimationModule, int, string> callback)
        {
            List<global::System.Action<AnimationModule, int, string>> callbacks;
            // An empty list stays in the table after its last callback is removed, and Call still
            // visits that key.
            if (name != null && table.TryGetValue(name, out callbacks)) callbacks.Remove(callback);
        }

        private static bool Has(Dictionary<string, List<global::System.Action<AnimationModule, int, string>>> table, string name, global::System.Action<AnimationModule, int, string> callback)
        {
            List<global::System.Action<AnimationModule, int, string>> callbacks;
            return name != null && table.TryGetValue(name, out callbacks) && callbacks.Contains(callback);
        }

        private IEnumerable<Animator> Animators()
        {
            List<AnimatorWrapper> wrappers = _animationCollection.animatorWrappers;
            for (int i = 0; i < wrappers.Count; i++)
            {
                if (wrappers[i].animator != null) yield return wrappers[i].animator;
            }
        }

        private void StateExitHandler(Animator animator, AnimatorStateInfo stateInfo)
        {
            Call(_stateEnded, stateInfo);
            Call(_clipEnded, stateInfo);
        }

        private void Call(Dictionary<string, List<global::System.Action<AnimationModule, int, string>>> table, AnimatorStateInfo stateInfo)
        {
            // Iterates a copy of the table so a callback may bind under a new name without
            // breaking the enumeration.
            foreach (KeyValuePair<string, List<global::System.Action<AnimationModule, int, string>>> pair in new List<KeyValuePair<string, List<global::System.Action<AnimationModule, int, string>>>>(table))
            {
                // Uses AnimatorStateInfo.IsName, so the key has to be the name of the state that
                // was exited.
                if (!stateInfo.IsName(pair.Key)) continue;
                // Each list is copied first, so a callback may unbind itself or others during the
                // loop.
                foreach (global::System.Action<AnimationModule, int, string> callback in pair.Value.ToArray()) callback(this, stateInfo.shortNameHash, pair.Key);
                // Fires once per matching key after its callbacks, even when the list is empty; a
                // state bound in both tables fires it twice with the same hash.
                _animationEnded.Execute(this, stateInfo.shortNameHash, pair.Key);
            }
        }

        public override void Initialize(Environment environment)
        {
            foreach (Animator animator in Animators())
            {
                StateMachineWatcher watcher = animator.GetBehaviour<StateMachineWatcher>();
                // The HasCallback check keeps a repeated Initialize from binding the handler a
                // second time; animators without a watcher are skipped.
                if (watcher != null && !watcher.stateExit.HasCallback(StateExitHandler)) watcher.stateExit.Bind(StateExitHandler);
            }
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
            // Only the trigger locks are cleared; callbacks, overrides and current poses are kept.
            _lockedTriggers.Clear();
        }

        public override global::System.Type Type()
        {
            return typeof(AnimationModule);
        }
    }
}
