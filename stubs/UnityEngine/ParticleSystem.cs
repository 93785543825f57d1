// Stand-in for Unity's ParticleSystem: no particle is simulated; Play, Pause and Stop set its state (and that
// of the systems below it when asked), and the main and shape modules are views whose setters write through
// to the system, as in Unity.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            private float _constantMin;
            private float _constantMax;

            public MinMaxCurve(float constant)
            {
                _constantMin = 0f;
                _constantMax = constant;
            }

            /// <summary>The value of a constant curve (the same as constantMax).</summary>
            public float constant
            {
                get { return _constantMax; }
                set { _constantMax = value; }
            }

            public float constantMin
            {
                get { return _constantMin; }
                set { _constantMin = value; }
            }

            public float constantMax
            {
                get { return _constantMax; }
                set { _constantMax = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            /// <summary>
            /// duration has no setter in this stub. Unity's main module lets duration be set while
            /// the system is not playing.
            /// </summary>
            public float duration
            {
                get { return _system._duration; }
            }

            public MinMaxCurve startDelay
            {
                get { return _system._startDelay; }
                set { _system._startDelay = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return _system._startLifetime; }
                set { _system._startLifetime = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return _system._startSpeed; }
                set { _system._startSpeed = value; }
            }

            public MinMaxCurve startSize
            {
                get { return _system._startSize; }
                set { _system._startSize = value; }
            }

            public MinMaxGradient startColor
            {
                get { return _system._startColor; }
                set { _system._startColor = value; }
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            public Vector3 scale
            {
                get { return _system._shapeScale; }
                set { _system._shapeScale = value; }
            }
        }

        [SerializeField] private float _duration = 5f;
        [SerializeField] private MinMaxCurve _startDelay = new MinMaxCurve(0f);
        [SerializeField] private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve _startSpeed = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve _startSize = new MinMaxCurve(1f);
        [SerializeField] private MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        [SerializeField] private Vector3 _shapeScale = Vector3.one;
        private bool _isPlaying;
        private bool _isPaused;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public bool isPlaying
        {
            get { return _isPlaying; }
        }

        public bool isPaused
        {
            get { return _isPaused; }
        }

        public void Play() { Play(true); }
        public void Pause() { Pause(true); }
        public void Stop() { Stop(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._isPlaying = true;
                system._isPaused = false;
            }
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._isPaused = system._isPlaying;
                system._isPlaying = false;
            }
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._isPlaying = false;
                system._isPaused = false;
            }
        }

        /// <summary>Removes the particles alive; none are simulated.</summary>
        public void Clear()
        {
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
