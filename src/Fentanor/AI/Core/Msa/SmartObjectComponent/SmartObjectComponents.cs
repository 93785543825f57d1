/*
 * Four components apply a smart object's effect to an agent through the agent's modules: they
 * override animation clips, run behaviour trees or FSMs, or switch the archetype. Activate applies
 * the effect and Deactivate undoes it. The animation and archetype components save what they
 * replaced under the agent's id, so one component can serve several agents at once, and a
 * Deactivate with nothing saved for that agent does nothing. Initialize tells whether the agent
 * can take the effect: the animation and archetype components need their module, while the
 * behaviour and FSM components add an empty one when it is missing.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace Fentanor.AI.Core.Msa.SmartObjectComponent
{
    /// <summary>
    /// While an agent uses the smart object, it plays the object's clips in place of its own animations.
    /// </summary>
    public class AnimationSmartObjectComponent : AbstractSmartObjectComponent
    {
        /// <summary>
        /// Shared by every agent using this component; the originalClip lists inside it are only
        /// scratch space during one call, and the lasting copy is kept in _originalClips.
        /// </summary>
        private AnimationOverwritter _overwritter = null;

        /// <summary>
        /// Per agent id, one list per animator overwritter, in the same order, of the clips
        /// OverrideClip returned when the object's clips went in.
        /// </summary>
        private Dictionary<uint, List<List<UnityEngine.AnimationClip>>> _originalClips = new Dictionary<uint, List<List<UnityEngine.AnimationClip>>>();

        public AnimationSmartObjectComponent(AnimationOverwritter overwritter)
        {
            _overwritter = overwritter;
        }

        public AnimationOverwritter overwritter { get { return _overwritter; } }

        public override bool Initialize(Agent agent)
        {
            return agent.GetModule<AnimationModule>() != null;
        }

        public override void Activate(Agent agent)
        {
            AnimationModule animation = agent.GetModule<AnimationModule>();
            if (animation == null) return;
            // Names and clips pair by index up to the shorter list: 3 names and 2 clips give 2
            // overrides, and the third name is left alone.
            List<List<UnityEngine.AnimationClip>> saved = new List<List<UnityEngine.AnimationClip>>();
            for (int i = 0; i < _overwritter.animatorOverwritter.Count; i++)
            {
                AnimatorOverwritter overwritter = _overwritter.animatorOverwritter[i];
                overwritter.originalClip.Clear();
                for (int j = 0; j < overwritter.animationName.Count && j < overwritter.animationClip.Count; j++)
                {
                    overwritter.originalClip.Add(animation.OverrideClip(overwritter.animatorId, overwritter.animationName[j], overwritter.animationClip[j]));
                }
                // Copied because the next agent's Activate on the same shared overwritter clears
                // the scratch list.
                saved.Add(new List<UnityEngine.AnimationClip>(overwritter.originalClip));
            }
            // A second Activate for the same agent before its Deactivate replaces the saved lists.
            _originalClips[agent.id] = saved;
        }

        public override void Deactivate(Agent agent)
        {
            AnimationModule animation = agent.GetModule<AnimationModule>();
            if (animation == null) return;
            List<List<UnityEngine.AnimationClip>> saved;
            if (!_originalClips.TryGetValue(agent.id, out saved)) return;
            // Removed before restoring, so a repeated Deactivate for the same agent finds nothing
            // and returns.
            _originalClips.Remove(agent.id);
            for (int i = 0; i < _overwritter.animatorOverwritter.Count; i++)
            {
                AnimatorOverwritter overwritter = _overwritter.animatorOverwritter[i];
                overwritter.originalClip.Clear();
                // An overwritter added after the activation has no saved list, so nothing is
                // restored for it.
                if (i < saved.Count) overwritter.originalClip.AddRange(saved[i]);
                // Each saved clip goes back under the name at the same index, so the names must
                // keep their order between Activate and Deactivate.
                for (int j = 0; j < overwritter.originalClip.Count && j < overwritter.animationName.Count; j++)
                {
                    animation.OverrideClip(overwritter.animatorId, overwritter.animationName[j], overwritter.originalClip[j]);
                }
                overwritter.originalClip.Clear();
            }
        }
    }

    /// <summary>
    /// While an agent uses the smart object, it runs the object's trees launched at start.
    /// </summary>
    public class BehaviourSmartObjectComponent : AbstractSmartObjectComponent
    {
        private BehaviourBrain _brain = null;

        public BehaviourSmartObjectComponent(BehaviourBrain brain)
        {
            _brain = brain;
        }

        public BehaviourBrain brain { get { return _brain; } }

        public override bool Initialize(Agent agent)
        {
            // Adds a module with an empty brain when the agent has none, so this Initialize always
            // returns true.
            if (agent.GetModule<BehaviourModule>() == null) agent.AddModule<BehaviourModule>(new BehaviourModule(new BehaviourBrain()));
            return true;
        }

        public override void Activate(Agent agent)
        {
            BehaviourModule module = agent.GetModule<BehaviourModule>();
            for (int i = 0; module != null && i < _brain.btBehaviours.Count; i++)
            {
                // Only behaviours marked launchAtStart run, each under its btKey.
                if (_brain.btBehaviours[i].launchAtStart) module.Run(_brain.btBehaviours[i].btKey, _brain.btBehaviours[i].tree);
            }
        }

        public override void Deactivate(Agent agent)
        {
            BehaviourModule module = agent.GetModule<BehaviourModule>();
            // Stops every btKey of the brain, whether it was launched at start or not.
            for (int i = 0; module != null && i < _brain.btBehaviours.Count; i++) module.Stop(_brain.btBehaviours[i].btKey);
        }
    }

    /// <summary>
    /// While an agent uses the smart object, it runs the object's FSMs launched at start.
    /// </summary>
    public class FsmSmartObjectComponent : AbstractSmartObjectComponent
    {
        private BehaviourBrain _brain = null;

        public FsmSmartObjectComponent(BehaviourBrain brain)
        {
            _brain = brain;
        }

        public BehaviourBrain brain { get { return _brain; } }

        public override bool Initialize(Agent agent)
        {
            // As in the behaviour component, an empty FsmModule is added when missing and true is
            // always returned.
            if (agent.GetModule<FsmModule>() == null) agent.AddModule<FsmModule>(new FsmModule(new BehaviourBrain()));
            return true;
        }

        public override void Activate(Agent agent)
        {
            FsmModule module = agent.GetModule<FsmModule>();
            for (int i = 0; module != null && i < _brain.fsmBehaviours.Count; i++)
            {
                if (_brain.fsmBehaviours[i].launchAtStart) module.Run(_brain.fsmBehaviours[i].fsmKey, _brain.fsmBehaviours[i].graph);
            }
        }

        public override void Deactivate(Agent agent)
        {
            FsmModule module = agent.GetModule<FsmModule>();
            // Stops every fsmKey of the brain.
            for (int i = 0; module != null && i < _brain.fsmBehaviours.Count; i++) module.Stop(_brain.fsmBehaviours[i].fsmKey);
        }
    }

    /// <summary>
    /// While an agent uses the smart object, it takes the object's archetype, and gets its own back after.
    /// </summary>
    public class ArchetypeSmartObjectComponent : AbstractSmartObjectComponent
    {
        private Fentanor.Type.Archetype _archetype = null;

        private Dictionary<uint, Fentanor.Type.Archetype> _previous = new Dictionary<uint, Fentanor.Type.Archetype>();

        public ArchetypeSmartObjectComponent(Fentanor.Type.Archetype archetype)
        {
            _archetype = archetype;
        }

        public Fentanor.Type.Archetype archetype { get { return _archetype; } }

        public override bool Initialize(Agent agent)
        {
            return agent.GetModule<ArchetypeModule>() != null;
        }

        public override void Activate(Agent agent)
        {
            ArchetypeModule module = agent.GetModule<ArchetypeModule>();
            // An agent already on this archetype is not recorded, so its Deactivate switches
            // nothing back.
            if (module == null || module.archetype == _archetype) return;
            // Keyed by agent id, so several agents can hold the object at once and each gets back
            // its own archetype.
            _previous[agent.id] = module.archetype;
            module.SwitchArchetype(_archetype);
        }

        public override void Deactivate(Agent agent)
        {
            ArchetypeModule module = agent.GetModule<ArchetypeModule>();
            Fentanor.Type.Archetype previous;
            if (module == null || !_previous.TryGetValue(agent.id, out previous)) return;
            // Removed first, so a second Deactivate returns early.
            _previous.Remove(agent.id);
            module.SwitchArchetype(previous);
        }
    }
}
