// Stand-in for Unity's ScriptableObject: the base of data assets (configs, state machine behaviours).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
