/*
 * Logs an agent's animation start and end events: PostInitialization binds two handlers to the
 * agent's AnimationModule signals, and each handler writes the animation hash and name to the
 * Unity console.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.PostInitController
{
    public class AnimationDebugController : PostAgentCreationController
    {
        public AnimationDebugController() : base() { }

        #region PostInitController methods

        public override void PostInitialization(Agent agent)
        {
            destroyAfterInitialization = false;

            // The agent is expected to carry an AnimationModule, because the result is used
            // directly with no null check.
            AnimationModule animModule = agent.GetModule<AnimationModule>();
            animModule.animationChanged.Bind(AnimationChangedHandler);
            animModule.animationEnded.Bind(AnimationEndedHandler);
        }

        void AnimationChangedHandler(AnimationModule module, int hash, string name)
        {
            // The name is wrapped in dashes so that empty or padded names stay visible in the log
            // line.
            UnityEngine.Debug.Log("Anim start "+hash+" --" + name + "--");
        }
        void AnimationEndedHandler(AnimationModule module, int hash, string name)
        {
            UnityEngine.Debug.Log("Anim end "+hash+" --" + name + "--");
        }

        #endregion
    }
}
