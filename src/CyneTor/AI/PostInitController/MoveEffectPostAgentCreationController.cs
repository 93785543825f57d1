/*
 * Equips a created agent with two modules: one for the named non-in-place animations, and a move
 * animation module built from the cover move effects and the cautious key. Clone produces a
 * separate controller with the same settings.
 */
using System.Collections.Generic;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AI.PostInitController
{
    public class MoveEffectPostAgentCreationController : PostAgentCreationController, System.ICloneable
    {
        [Header("Not In Place Animations")]
        public List<string> notInPlaceAnimationNames = new List<string>();
        [Header("Move Animations")]
        public List<MoveCoverEffect> moveCoverEffects = new List<MoveCoverEffect>();
        public string cautiousKey = string.Empty;

        public override void PostInitialization(Agent agent)
        {
            agent.AddModule(new NonInPlaceModule(notInPlaceAnimationNames));
            agent.AddModule(new MoveAnimationModule(moveCoverEffects, cautiousKey));
        }

        public object Clone()
        {
            // The copy is a plain new instance with only these three fields set.
            MoveEffectPostAgentCreationController moveEffectController = new MoveEffectPostAgentCreationController();
            moveEffectController.cautiousKey = cautiousKey;
            moveEffectController.moveCoverEffects = new List<MoveCoverEffect>();

            for (int i = 0; i < moveCoverEffects.Count; i++)
            {
                // Each effect is cloned through its own Clone, so edits to the copy's effects do
                // not reach this controller's list.
                moveEffectController.moveCoverEffects.Add((MoveCoverEffect)moveCoverEffects[i].Clone());
            }

            moveEffectController.notInPlaceAnimationNames = new List<string>();

            for (int i = 0; i < notInPlaceAnimationNames.Count; i++)
            {
                // Strings are immutable, so copying their references into a new list is enough.
                moveEffectController.notInPlaceAnimationNames.Add(notInPlaceAnimationNames[i]);
            }

            return moveEffectController;
        }
    }
}
