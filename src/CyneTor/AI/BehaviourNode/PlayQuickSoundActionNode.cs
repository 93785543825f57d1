using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Enum;
using CyneTor.Service;
using CyneTor.SymbolEnum;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    /// <summary>
    /// Plays a one-off sound through the environment's MusicService when the node completes.
    /// </summary>
    public class PlayQuickSoundActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// The music service.
        /// </summary>
        private MusicService _musicService = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:CyneTor.AI.BehaviourNode.PlayQuickSoundActionNode"/>
        /// class.
        /// </summary>
        public PlayQuickSoundActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new PlayQuickSoundActionNode();
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            // Parameters 0 and 1 must hold an AudioSourceKeySymbolEnum and an
            // AudioClipKeySymbolEnum. Any other symbol makes the "as" cast null and this line
            // throws.
            AudioSourceKeyEnum audioSourceKey = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as AudioSourceKeySymbolEnum).CurrentEnum;
            AudioClipKeyEnum audioClipKey = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(1)) as AudioClipKeySymbolEnum).CurrentEnum;

            // The source key is passed as its underlying number, cast to uint.
            _musicService.PlayQuickSound((uint) audioSourceKey, audioClipKey);
            return true;
        }

        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
            // The service is looked up on the first Start only, then reused by this node instance.
            if (_musicService == null)
            {
                _musicService = currentAgent.environment.GetService<MusicService>();
            }
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }
    }
}
