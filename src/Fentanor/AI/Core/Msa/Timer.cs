/*
 * Counts time that comes from outside through Update, which an environment calls for the timers it
 * holds. Start registers the timer with its environment, and Stop or Dispose unregisters it. Each
 * Update adds the delta to the elapsed time and fires ticked once for each whole tickInterval
 * passed. At the duration the timer either wraps into a new loop or stops. Listeners get the timer
 * through the started, ticked, looped and stopped signals.
 */
using Signal;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// Timer running on the time of its environment: it ticks every tickInterval seconds, stops (or loops)
    /// after its duration.
    /// </summary>
    public class Timer
    {
        /// <summary>
        /// Shared by all timers, so ids run 1, 2, 3 in creation order.
        /// </summary>
        private static uint _nextId = 1;

        private uint _id = _nextId++;

        private Environment _environment = null;

        private float _totalTime = 0f;

        private float _time = 0f;

        private float _tickInterval = 0f;

        private float _tickTime = 0f;

        private bool _loop = false;

        private bool _running = false;

        private bool _paused = false;

        private int _numLoop = 0;

        private Signal<Timer> _stopped = new Signal<Timer>();

        private Signal<Timer> _ticked = new Signal<Timer>();

        private Signal<Timer> _looped = new Signal<Timer>();

        private Signal<Timer> _started = new Signal<Timer>();

        /// <summary>
        /// A tick interval of 0 turns ticks off.
        /// </summary>
        public Timer(float duration, bool loop, Environment environment) : this(duration, 0f, loop, environment)
        {
        }

        public Timer(float duration, float tickInterval, bool loop, Environment environment)
        {
            _totalTime = duration;
            _tickInterval = tickInterval;
            _loop = loop;
            _environment = environment;
        }

        public uint id { get { return _id; } }

        public bool isRunning { get { return _running; } }

        /// <summary>Seconds elapsed in the current loop.</summary>
        public float totalTime { get { return _time; } }

        /// <summary>The duration of a loop.</summary>
        public float time { get { return _totalTime; } }

        public float currentTime { get { return _time; } }

        public float remainingTime { get { return _totalTime - _time; } }

        public int numLoop { get { return _numLoop; } }

        public Signal<Timer> stopped { get { return _stopped; } }

        public Signal<Timer> ticked { get { return _ticked; } }

        public Signal<Timer> looped { get { return _looped; } }

        public Signal<Timer> started { get { return _started; } }

        public void Start()
        {
            if (_running) return;
            // a stopped timer starts its count again
            Reset();
            _running = true;
            _paused = false;
            // Without an environment nothing is registered, so only a direct caller of Update can
            // move the timer forward.
            if (_environment != null) _environment.AddTimer(this);
            _started.Execute(this);
        }

        public void Stop()
        {
            if (!_running) return;
            _running = false;
            if (_environment != null) _environment.RemoveTimer(this);
            _stopped.Execute(this);
        }

        public void Pause()
        {
            // Pausing keeps the timer registered; Update skips it, so no time passes while paused.
            _paused = true;
        }

        public void Resume()
        {
            _paused = false;
        }

        /// <summary>
        /// Back to the start of the count; restarts the timer when asked.
        /// </summary>
        public void Reset(bool restart = false)
        {
            _time = 0f;
            _tickTime = 0f;
            _numLoop = 0;
            // Start returns early on a running timer, so for one this Reset only zeroes the count.
            if (restart) Start();
        }

        public void Dispose()
        {
            // Only a running timer is registered, so only then is it removed; the signals are
            // disposed in every case.
            if (_running && _environment != null) _environment.RemoveTimer(this);
            _running = false;
            _stopped.Dispose();
            _ticked.Dispose();
            _looped.Dispose();
            _started.Dispose();
        }

        /// <summary>Sets the duration.</summary>
        public void SetTime(float time)
        {
            // Takes effect at the next Update: a duration at or below the elapsed time ends the
            // loop or stops the timer then.
            _totalTime = time;
        }

        /// <summary>Sets the time elapsed in the current loop.</summary>
        public void SetTotalTime(float time)
        {
            _time = time;
        }

        public void AddTime(float time)
        {
            // Lengthens the duration of the current loop and of every later one.
            _totalTime += time;
        }

        internal void Update(float deltaTime)
        {
            if (!_running || _paused) return;
            _time += deltaTime;
            if (_tickInterval > 0f)
            {
                _tickTime += deltaTime;
                // Several ticks can fire in one Update: with an interval of 0.5, 0.3 carried over
                // and a delta of 0.8, the count reaches 1.1, so two ticks fire and 0.1 is left.
                // The _running check ends the ticks as soon as a listener stops the timer.
                while (_tickTime >= _tickInterval && _running)
                {
                    _tickTime -= _tickInterval;
                    _ticked.Execute(this);
                }
            }
            // If a listener stopped the timer during a tick, the update ends here.
            if (_time < _totalTime || !_running) return;
            if (_loop)
            {
                // The overshoot carries into the next loop: a duration of 2 and an elapsed time of
                // 2.3 leave 0.3. At most one loop is counted per Update.
                _time -= _totalTime;
                _numLoop++;
                _looped.Execute(this);
            }
            else
            {
                // Clamped so that remainingTime reads 0 once stopped.
                _time = _totalTime;
                Stop();
            }
        }
    }
}
