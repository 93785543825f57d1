/*
 * Countdown timer driven by its context. Start registers it with the context captured at
 * construction and resets it, after which the context calls Update with elapsed seconds. Update
 * fires ticked once per tickTime; when the total reaches time, it either fires looped and restarts
 * the total or stops the timer and removes it from the context. Pause and Resume only toggle
 * isRunning, which Update checks first.
 */
using System;
using Signal;
using RenleTia;

namespace Valmetec.Type
{
	public class Timer
	{
        private Signal<Timer> _ticked = new Signal<Timer>();
        public Signal<Timer> ticked
        {
            get { return _ticked; }
        }

        private Signal<Timer> _started = new Signal<Timer>();
        public Signal<Timer> started
        {
            get { return _started; }
        }

        private Signal<Timer> _stopped = new Signal<Timer>();
        public Signal<Timer> stopped
        {
            get { return _stopped; }
        }

        private Signal<Timer> _looped = new Signal<Timer>();
        public Signal<Timer> looped
        {
            get { return _looped; }
        }

        private int _numLoop = 0;
        public int numLoop
        {
            get { return _numLoop; }
        }

        private float _time = 0;
        
        /// <summary>
        /// Seconds between ticks; the two-argument constructor sets it equal to time, which gives
        /// one tick per period.
        /// </summary>
        private float _tickTime = 0;

        private bool _isRunning = false;
        public bool isRunning
        {
            get { return _isRunning; }
        }
        
        private float _currentTime = 0;
        public float currentTime 
        { 
            get { return _currentTime; }
        }

        private float _totalTime = 0;
        public float totalTime 
        { 
            get { return _totalTime; }
        }

        /// <summary>
        /// The duration that Reset restores, so time added through AddTime lasts only until the
        /// next Reset or Start.
        /// </summary>
        private float _initialTime = 0;
        public float time
        {
            get { return _time; }
        }

        private int _numTick = 0;
        public int numTick
        {
            get { return _numTick; }
        }

        private AbstractContext _context = null;

        private bool _loop = false;

        public Timer(float time, bool loop)
        {
            this._time = time;
            this._initialTime = time;
            this._loop = loop;
            _tickTime = time;
            // The context is read once here, so the timer stays tied to whichever context was
            // current at construction.
            _context = ContextHandler.GetInstance().CurrentContext; 
        }

        public Timer(float time, float tickTime, bool loop)
        {
            this._time = time;
            this._initialTime = time;
            this._loop = loop;
            this._tickTime = tickTime;
            _context = ContextHandler.GetInstance().CurrentContext; 
        }

        /// <summary>
        /// Add a certain time to the time remains
        /// </summary>
        public void AddTime(float numSeconds)
        {
            this._time += numSeconds;
        }

        /// <summary>
        /// Stop the timer and remove it from the context
        /// </summary>
        public void Stop()
        {
            _isRunning = false;
            _numLoop = 0;
            // Running is cleared and the timer removed from the context before stopped fires, so
            // handlers see a halted timer.
            _context.RemoveTimer(this);
            _stopped.Execute(this);
        }

        /// <summary>
        /// Dispose the timer from all its callbacks
        /// </summary>
        public void Dispose()
        {
            _stopped.Dispose();
            _started.Dispose();
            _ticked.Dispose();
            _looped.Dispose();
        }

        /// <summary>
        /// Pause the timer
        /// </summary>
        public void Pause()
        {
            _isRunning = false;
        }

        /// <summary>
        /// Resume the timer
        /// </summary>
        public void Resume()
        {
            _isRunning = true;
        }

        /// <summary>
        /// Start the timer 
        /// </summary>
        public void Start()
        {
            _context.AddTimer(this);
            // With forceTick false, Start fires started but not ticked; calling Reset directly
            // fires both.
            Reset(false);
        }

        /// <summary>
        /// Restart the timer
        /// </summary>
        public void Reset(bool forceTick = true)
        {
            _time = _initialTime;
            _currentTime = 0;
            _totalTime = 0;
            _numTick = 0;
            _isRunning = true;
            _numLoop = 0;
            _started.Execute(this);
            if (forceTick) _ticked.Execute(this);
        }
        
        /// <summary>
        /// Update the time remains
        /// Only called by Context
        /// </summary>
        internal void Update(float deltaTime)
        {
            if (!_isRunning) return;
            _currentTime += deltaTime;
            _totalTime += deltaTime;
            // At most one tick fires per Update, and the remainder is kept. Example: with tickTime
            // 1 and currentTime 0.8, a delta of 0.5 gives 1.3, so one tick fires and 0.3 carries
            // over.
            if (_currentTime >= _tickTime)
            {
                _currentTime -= _tickTime;
                _numTick++;
                _ticked.Execute(this);
            }
            // The tick check runs first, so the last tick of a period fires before looped or
            // stopped.
            if (_totalTime >= _time)
            {
                if (_loop)
                {
                    // Looping zeroes the total and drops any overshoot, while currentTime keeps
                    // its remainder.
                    _totalTime = 0;
                    _looped.Execute(this);
                    _numLoop++;
                }
                else Stop();
            }
        }
	}
}
