// Stand-in for Unity's AudioSource: a component the UI holds and hands on; nothing is played.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }
}
