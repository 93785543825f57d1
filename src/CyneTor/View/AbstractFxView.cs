/*
 * Plays in-game effects through a collection bound to a simulation environment. Initialize gets
 * the fx service and looks up environment 0. If that environment exists, the collection is built
 * at once; otherwise the view waits for the next environmentAdded signal. PlayInGameFxBehaviour
 * adds a behaviour to the collection and listens for its stopped signal, which leads to
 * ReleaseFxBehaviour removing it by fx type. OnDestroy drops any pending environment subscription
 * and clears the collection.
 */
using System;
using Fentanor.AI.Core.Msa;
using Valmetec.View;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type.FX;
using CyneTor.UnityComponent.FX;
using UnityEngine;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace CyneTor.View
{
    public abstract class AbstractFxView : AbstractView
    {
        //----------------------------------------------------------------------
        // Fields
        //----------------------------------------------------------------------
        protected SF_FxService _fxService;
        protected Environment _environment;

        protected InGameFxCollection _fxCollection;

        //----------------------------------------------------------------------
        // Public methods
        //----------------------------------------------------------------------
        public override void Initialize()
        {
            _fxService = GetService<SF_FxService>();
            _environment = EnvironmentManager.instance.GetEnvironment(0);
            if (_environment == null)
            {
                // Environment 0 does not exist yet, so _fxCollection stays null until an
                // environment is added and OnEnvironmentAdded runs.
                EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);
            }
            else
            {
                OnEnvironmentAdded(0);
            }
        }

        //----------------------------------------------------------------------
        protected virtual void OnDestroy()
        {
            // The environment subscription is still pending only if no environment ever arrived;
            // HasCallback keeps Unbind from running when nothing is bound.
            if (EnvironmentManager.instance.environmentAdded.HasCallback(OnEnvironmentAdded))
            {
                EnvironmentManager.instance.environmentAdded.Unbind(OnEnvironmentAdded);
            }
            
            if (_fxCollection != null)
            {
                _fxCollection.Clear();
            }
        }

        //----------------------------------------------------------------------
        private void OnEnvironmentAdded(int layerId)
        {
            // Unbinding makes this a one-shot handler, so only the first added environment builds
            // the collection. When Initialize calls this directly, nothing is bound and the guard
            // skips the unbind.
            if (EnvironmentManager.instance.environmentAdded.HasCallback(OnEnvironmentAdded))
            {
                EnvironmentManager.instance.environmentAdded.Unbind(OnEnvironmentAdded);
            }
            
            // The environment is re-read by the layer id from the signal, so the collection can
            // end up on a layer other than 0.
            _environment = EnvironmentManager.instance.GetEnvironment(layerId);
            _fxCollection = new InGameFxCollection(_fxService, _environment);
        }
        //----------------------------------------------------------------------
        public void PlayInGameFxBehaviour(FxEnum fxType, Agent sourceAgent = null, Agent owner = null, float lifetime = -1f,
            params object[] parameters)
        {
            // Requires _fxCollection, so this must not be called before an environment has been
            // received. A null result means nothing was added and no stop listener is bound.
            AbstractInGameFxBehaviour fxBehaviour = _fxCollection.AddFxBehaviour(fxType, sourceAgent, owner,
                lifetime, parameters);
            if (fxBehaviour != null)
            {
                fxBehaviour.stopped.Bind(OnFxBehaviourStopped);
            }
        }

        //----------------------------------------------------------------------
        protected virtual void ReleaseFxBehaviour(FxEnum fxType)
        {
            if (_fxCollection != null)
            {
                _fxCollection.RemoveFxBehaviour(fxType);
            }
        }
        
        //----------------------------------------------------------------------
        protected void OnFxBehaviourStopped(FxEnum fxType)
        {
            // A behaviour that stops is removed from the collection by its fx type.
            ReleaseFxBehaviour(fxType);
        }
    }
}
