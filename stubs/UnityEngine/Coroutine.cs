// Stand-in for Unity's coroutine types: a coroutine is a stack of enumerators resumed by the player
// loop according to what it yields (null: next frame; WaitForSeconds: scaled time; WaitForEndOfFrame:
// after LateUpdate; an enumerator: run nested; a Coroutine: wait for it to end).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal readonly string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal int _resumeFrame;
        internal float _resumeTime;
        internal bool _endOfFrame;
        internal Coroutine _waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            _routine = routine;
            _methodName = methodName;
            _stack.Push(routine);
        }

        internal void Finish()
        {
            _done = true;
            _stack.Clear();
            _owner._coroutines.Remove(this);
            EngineLoop._coroutines.Remove(this);
        }
    }
}
