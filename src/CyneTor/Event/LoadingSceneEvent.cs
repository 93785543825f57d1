/*
 * Event that asks for a scene to be loaded or unloaded by SceneNameEnum. All four ids share this
 * one payload, so each of the load and unload requests names its scene the same way.
 */
using Valmetec.Event;
using CyneTor.Enum;

namespace CyneTor.Event
{
    public class LoadingSceneEvent : ValmetecEvent
    {
        public static readonly int LOAD_SCENE = EventIdProvider.GetNextId("LoadingSceneEvent.LOAD_SCENE");
        public static readonly int UNLOAD_SCENE = EventIdProvider.GetNextId("LoadingSceneEvent.UNLOAD_SCENE");
        public static readonly int LOAD_BATTLE_SCENE = EventIdProvider.GetNextId("LoadingSceneEvent.LOAD_BATTLE_SCENE");
        public static readonly int LOAD_BATTLE_TEMPLATE_SCENE = EventIdProvider.GetNextId("LoadingSceneEvent.LOAD_BATTLE_TEMPLATE_SCENE");
 
        public SceneNameEnum sceneNameEnum;
        
        public LoadingSceneEvent(int id, SceneNameEnum sceneNameEnum) : base(id)
        {
            this.sceneNameEnum = sceneNameEnum;
        }
    }
}
