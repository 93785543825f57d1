// Stand-in for the iTween plugin (global namespace): ValueTo tweens a float, Vector2 or Vector3 over the
// frames of the engine loop (scaled Time.deltaTime) with the plugin's eases, delay and loops, and calls
// "onupdate" and "oncomplete" back by delegate or by method name on the components of a GameObject.
// Each tween is an iTween component on the GameObject it belongs to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
        spring,
        easeInBounce,
        easeOutBounce,
        easeInOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private static readonly List<iTween> _tweens = new List<iTween>();

    private readonly Dictionary<string, object> _args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    private System.Type _valueType;
    private Vector3 _from;
    private Vector3 _to;
    private float _time;
    private float _delay;
    private float _elapsed;
    private EaseType _easeType;
    private LoopType _loopType;
    private bool _paused;
    private bool _stopped;

    /// <summary>Builds the arguments of a tween from alternating keys and values.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Tweens a value from "from" to "to" in "time" seconds, handing it to "onupdate" each frame.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        _tweens.RemoveAll(tween => tween == null);
        iTween created = target.AddComponent<iTween>();
        foreach (DictionaryEntry entry in args) created._args[entry.Key.ToString()] = entry.Value;
        created._valueType = created.Get("from").GetType();
        created._from = ToVector(created.Get("from"));
        created._to = ToVector(created.Get("to"));
        created._time = Convert.ToSingle(created.Get("time") ?? 1f);
        created._delay = Convert.ToSingle(created.Get("delay") ?? 0f);
        created._easeType = created.Get("easetype") is EaseType ease ? ease : EaseType.easeOutExpo;
        created._loopType = created.Get("looptype") is LoopType loop ? loop : LoopType.none;
        _tweens.Add(created);
    }

    /// <summary>Ends the tweens of the GameObject, without their oncomplete.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    public static void StopByName(string name)
    {
        foreach (iTween tween in _tweens.ToArray())
        {
            if (tween != null && tween.Get("name") as string == name) tween.Dispose();
        }
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween._paused = true;
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween._paused = false;
    }

    private object Get(string key)
    {
        return _args.TryGetValue(key, out object value) ? value : null;
    }

    private void Dispose()
    {
        _stopped = true;
        _tweens.Remove(this);
        Destroy(this);
    }

    private void Update()
    {
        if (_stopped || _paused) return;
        float step = Time.deltaTime;
        if (_delay > 0f)
        {
            _delay -= step;
            if (_delay > 0f) return;
            step = -_delay;
            _delay = 0f;
        }
        _elapsed += step;
        if (_elapsed < _time)
        {
            Call("onupdate", Value(_elapsed / _time), true, gameObject);
            return;
        }

        // End of a run: the final value, then the next run (loop, pingPong) or the end, then oncomplete.
        Call("onupdate", Value(1f), true, gameObject);
        if (_stopped) return;
        if (_loopType == LoopType.none) Dispose();
        else
        {
            _elapsed = 0f;
            if (_loopType == LoopType.pingPong)
            {
                Vector3 from = _from;
                _from = _to;
                _to = from;
            }
        }
        Call("oncomplete", Get("oncompleteparams"), _args.ContainsKey("oncompleteparams"), Get("oncompletetarget") as GameObject ?? gameObject);
    }

    private object Value(float t)
    {
        Vector3 value = t >= 1f ? _to : _from + (_to - _from) * Ease(_easeType, t);
        if (_valueType == typeof(Vector3)) return value;
        if (_valueType == typeof(Vector2)) return (Vector2)value;
        return value.x;
    }

    private static Vector3 ToVector(object value)
    {
        if (value is Vector3 v3) return v3;
        if (value is Vector2 v2) return v2;
        return new Vector3(Convert.ToSingle(value), 0f, 0f);
    }

    /// <summary>Calls a callback: a delegate, or the method of that name on every component of the receiver
    /// (the one-parameter overload when there is an argument, else the parameterless one; none is no error).</summary>
    private void Call(string key, object argument, bool hasArgument, GameObject receiver)
    {
        object callback = Get(key);
        if (callback is Delegate function)
        {
            try
            {
                function.DynamicInvoke(function.Method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
        else if (callback is string methodName)
        {
            foreach (MonoBehaviour behaviour in receiver.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = hasArgument ? EngineLoop.FindMethod(behaviour.GetType(), methodName, 1) : null;
                if (method != null) EngineLoop.Invoke(method, behaviour, new[] { argument });
                else if ((method = EngineLoop.FindMethod(behaviour.GetType(), methodName, 0)) != null) EngineLoop.Invoke(method, behaviour, null);
            }
        }
    }

    /// <summary>Progress along the ease at time t in [0, 1]: 0 at the start, 1 at the end.</summary>
    private static float Ease(EaseType easeType, float t)
    {
        if (easeType == EaseType.linear) return t;
        if (easeType == EaseType.spring) return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        int index = easeType < EaseType.linear ? (int)easeType : (int)easeType - 2;
        int curve = index / 3;
        switch (index % 3)
        {
            case 0: return EaseIn(curve, t);
            case 1: return 1f - EaseIn(curve, 1f - t);
            default: return t < 0.5f ? EaseIn(curve, 2f * t) / 2f : 1f - EaseIn(curve, 2f - 2f * t) / 2f;
        }
    }

    /// <summary>The ease-in curves, in the order of EaseType: Quad, Cubic, Quart, Quint, Sine, Expo, Circ,
    /// Bounce, Back, Elastic; ease-out and ease-in-out are drawn from them.</summary>
    private static float EaseIn(int curve, float t)
    {
        switch (curve)
        {
            case 0:
            case 1:
            case 2:
            case 3: return Mathf.Pow(t, curve + 2);
            case 4: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case 6: return 1f - Mathf.Sqrt(1f - t * t);
            case 7: return 1f - BounceOut(1f - t);
            case 8: return t * t * (2.70158f * t - 1.70158f);
            default: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
        }
    }

    private static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
        if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
        return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
    }
}
