/*
 * Keeps the effect behaviours started for one environment, obtaining them from the effect service
 * and handing them back to it on removal. The constructor subscribes to the environment's paused
 * and resumed signals so every held behaviour pauses and resumes with it; Clear undoes those
 * subscriptions and releases each held behaviour. Lookups and removals by effect type act on the
 * first match in insertion order.
 */
using CyneTor.Enum;
using CyneTor.Service;
using CyneTor.UnityComponent.FX;
using Fentanor.AI.Core.Msa;
using System.Collections.Generic;

namespace CyneTor.Type.FX
{
    public class InGameFxCollection
    {
        protected SF_FxService                      _fxService    = null;
        protected Environment                       _environment  = null;

        protected List<AbstractInGameFxBehaviour>   _fxBehaviours = new List<AbstractInGameFxBehaviour>();

        public InGameFxCollection (SF_FxService fxService, Environment environment)
        {
            _fxService   = fxService;
            _environment = environment;
            _environment.paused.Bind(OnEnvironmentPaused);
            _environment.resumed.Bind(OnEnvironmentResumed);
        }

        /// <summary>
        /// Each loop pass removes the entry at index 0, whether it is released or is a null entry
        /// dropped without release, so the loop always ends.
        /// </summary>
        public void Clear ()
        {
            if (_environment != null)
            {
                if (_environment.paused.HasCallback(OnEnvironmentPaused))
                {
                    _environment.paused.Unbind(OnEnvironmentPaused);
                }

                if (_environment.resumed.HasCallback(OnEnvironmentResumed))
                {
                    _environment.resumed.Unbind(OnEnvironmentResumed);
                }
            }

            while (_fxBehaviours.Count > 0)
            {
                if (_fxBehaviours[0] != null)
                {
                    RemoveFxBehaviour(_fxBehaviours[0]);
                }
                else
                {
                    _fxBehaviours.Remove(_fxBehaviours[0]);
                }
            }

            _fxBehaviours.Clear();
        }

        /// <summary>
        /// A null result from the service is returned to the caller but never stored.
        /// </summary>
        public AbstractInGameFxBehaviour AddFxBehaviour (FxEnum fxType, Agent sourceAgent, Agent targetedAgent, float lifetime = 0f, params object[] parameters)
        {
            AbstractInGameFxBehaviour fxBehaviour = _fxService.GetInGameFxBehaviour(fxType, sourceAgent, targetedAgent, lifetime, parameters);
            if (fxBehaviour != null)
            {
                _fxBehaviours.Add(fxBehaviour);
            }
            return fxBehaviour;
        }

        /// <summary>
        /// Only the first behaviour of that type is removed; returns null when none matches.
        /// </summary>
        public AbstractInGameFxBehaviour RemoveFxBehaviour (FxEnum fxType)
        {
            int count = _fxBehaviours.Count;
            for (int i = 0; i < count; ++i)
            {
                if (_fxBehaviours[i].fxType == fxType)
                {
                    return RemoveFxBehaviour(_fxBehaviours[i]);
                }
            }
            return null;
        }

        /// <summary>
        /// Disposes the ended and stopped signals before Stop, then gives the behaviour back to the
        /// service when one is set and drops it from the list. Clear relies on this removal for its
        /// loop to progress.
        /// </summary>
        AbstractInGameFxBehaviour RemoveFxBehaviour (AbstractInGameFxBehaviour fxBehaviour)
        {
            fxBehaviour.ended.Dispose();
            fxBehaviour.stopped.Dispose();
            fxBehaviour.Stop();

            if (_fxService != null)
            {
                _fxService.ReleaseFxBehaviour(fxBehaviour);
            }

            _fxBehaviours.Remove(fxBehaviour);
            return fxBehaviour;
        }

        public AbstractInGameFxBehaviour GetFxBehaviour (FxEnum fxType)
        {
            int count = _fxBehaviours.Count;
            for (int i = 0; i < count; ++i)
            {
                if (_fxBehaviours[i].fxType == fxType)
                {
                    return _fxBehaviours[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Forwards the pause to every held behaviour; the resume handler below mirrors it.
        /// </summary>
        void OnEnvironmentPaused (Environment environment)
        {
            int count = _fxBehaviours.Count;
            for (int i = 0; i < count; ++i)
            {
                _fxBehaviours[i].Pause();
            }
        }

        void OnEnvironmentResumed (Environment environment)
        {
            int count = _fxBehaviours.Count;
            for (int i = 0; i < count; ++i)
            {
                _fxBehaviours[i].Resume();
            }
        }
    }
}
