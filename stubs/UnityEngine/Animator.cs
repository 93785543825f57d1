// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour: no animation runs; the
// parameters set on an Animator are kept and read back, names hash to stable ids, and the state
// machine behaviours asked for are created once per Animator. Play(state) leaves the current state
// (OnStateExit on the behaviours) and enters the new one (OnStateEnter), as a finished state would.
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

        public void SetTrigger(int id)
        {
            _parameters[id] = true;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public void SetInteger(string name, int value) { _parameters[StringToHash(name)] = value; }

        public int GetInteger(string name)
        {
            return _parameters.TryGetValue(StringToHash(name), out object value) && value is int i ? i : 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return _state;
        }

        public void Play(string stateName)
        {
            AnimatorStateInfo previous = _state;
            _state = new AnimatorStateInfo { shortNameHash = StringToHash(stateName) };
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
            T created = (T)CreateInstance(typeof(T));
            _stateMachineBehaviours.Add(created);
            return created;
        }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }

        public bool IsName(string name)
        {
            return shortNameHash == Animator.StringToHash(name);
        }
    }

    public class AnimationClip : Object
    {
    }

    public abstract class StateMachineBehaviour : Object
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
