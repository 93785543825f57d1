// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour: no animation runs; the
// parameters set on an Animator are kept and read back, names hash to stable ids, and the state
// machine behaviours asked for are created once per Animator.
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

        public void SetTrigger(int id)
        {
            _parameters[id] = true;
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
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
