// Stand-in for Unity's AudioSource and AudioClip: a component that keeps its settings and whether it is
// playing, and a sound asset held by name; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool _isPlaying;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get { return _isPlaying; }
        }

        public void Play()
        {
            _isPlaying = true;
        }

        public void Stop()
        {
            _isPlaying = false;
        }
    }

    public class AudioClip : Object
    {
    }
}
