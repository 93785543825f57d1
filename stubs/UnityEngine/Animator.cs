// Stand-in for Unity's Animator, AnimatorStateInfo, the animator controllers and StateMachineBehaviour: no
// animation runs; the parameters set on an Animator are kept and read back, names hash to stable ids, and the
// state machine behaviours asked for are created once per Animator. Play(state) leaves the current state
// (OnStateExit on the behaviours) and enters the new one (OnStateEnter), as a finished state would; the
// state stays at the normalized time it was played from. An override controller maps clip names to clips.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly List<StateMachineBehaviour> _stateMachineBehaviours = new List<StateMachineBehaviour>();

        /// <summary>FNV-1a hash of the name: the same name always gives the same id.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        private AnimatorStateInfo _state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(int id)
        {
            // The trigger stays set here until it is overwritten; in Unity a transition consumes
            // the trigger.
            _parameters[id] = true;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }

        public void SetInteger(int id, int value) { _parameters[id] = value; }

        public int GetInteger(string name)
        {
            return _parameters.TryGetValue(StringToHash(name), out object value) && value is int i ? i : 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The layer index is ignored, so one state is kept for all layers.
            return _state;
        }

        public void Play(string stateName)
        {
            string fullPath = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
            Enter(new AnimatorStateInfo { shortNameHash = StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1)), fullPathHash = StringToHash(fullPath) });
        }

        /// <summary>Plays the state of that (short or full path) hash, 0 for the current state, from normalizedTime.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (stateNameHash == 0)
            {
                _state.normalizedTime = normalizedTime;
                return;
            }
            Enter(new AnimatorStateInfo { shortNameHash = stateNameHash, fullPathHash = stateNameHash, normalizedTime = normalizedTime });
        }

        private void Enter(AnimatorStateInfo state)
        {
            AnimatorStateInfo previous = _state;
            _state = state;
            foreach (StateMachineBehaviour behaviour in _stateMachineBehaviours.ToArray())
            {
                if (previous.shortNameHash != 0) behaviour.OnStateExit(this, previous, 0);
                behaviour.OnStateEnter(this, _state, 0);
            }
        }

        public void SetBool(int id, bool value)
        {
            _parameters[id] = value;
        }

        public bool GetBool(int id)
        {
            return _parameters.TryGetValue(id, out object value) && value is bool b && b;
        }

        public void SetFloat(int id, float value)
        {
            _parameters[id] = value;
        }

        public float GetFloat(int id)
        {
            return _parameters.TryGetValue(id, out object value) && value is float f ? f : 0f;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour behaviour in _stateMachineBehaviours)
            {
                if (behaviour is T found) return found;
            }
            // Unity returns null when the controller has no behaviour of type T; this stub creates
            // one and keeps it.
            T created = (T)CreateInstance(typeof(T));
            _stateMachineBehaviours.Add(created);
            return created;
        }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool loop { get; internal set; }

        public bool IsName(string name)
        {
            // Only the short name is compared here; Unity's IsName also matches the full path with
            // the layer name.
            return shortNameHash == Animator.StringToHash(name);
        }
    }

    public class AnimationClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] _animationClips = new AnimationClip[0];

        public virtual AnimationClip[] animationClips
        {
            get { return _animationClips; }
            set { _animationClips = value; }
        }
    }

    /// <summary>A controller that plays other clips in place of some of the clips of another controller.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The clip played in place of the original clip of that name (the original when none is set; setting null restores it).</summary>
        public AnimationClip this[string name]
        {
            get
            {
                if (_overrides.TryGetValue(name, out AnimationClip clip)) return clip;
                return System.Array.Find(original, c => c != null && c.name == name);
            }
            set
            {
                if (value == null) _overrides.Remove(name);
                else _overrides[name] = value;
            }
        }

        private AnimationClip[] original
        {
            get { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]; }
        }

        public override AnimationClip[] animationClips
        {
            get { return System.Array.ConvertAll(original, c => c != null && _overrides.TryGetValue(c.name, out AnimationClip clip) ? clip : c); }
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
