// Stand-in for Unity's AudioSource and AudioClip: a component the UI holds and hands on, and a sound
// asset held by name; nothing is played.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }
}
