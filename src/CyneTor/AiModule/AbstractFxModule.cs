/*
 * Base for modules that attach FX behaviours to their owner agent. It keeps the FX service given
 * at construction, and Initialize builds an InGameFxCollection from that service and the
 * environment. Behaviours are added to and removed from the collection by FxEnum. Playing binds
 * the behaviour's stopped signal, so a behaviour that stops itself is removed through
 * ReleaseFxBehaviour, the same path StopInGameFxBehaviour takes. Initialize must run before
 * PlayInGameFxBehaviour, which uses the collection without a null check.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.Enum;
using CyneTor.Service;
using CyneTor.Type.FX;
using CyneTor.UnityComponent.FX;

namespace CyneTor.AiModule
{
    public abstract class AbstractFxModule : AbstractModule
    {
        protected SF_FxService _fxService;

        protected Environment _environment;
        protected InGameFxCollection _fxCollection;

        public AbstractFxModule(SF_FxService fxService)
        {
            _fxService = fxService;
        }

        public override System.Type Type()
        {
            return typeof(AbstractFxModule);
        }

        public override void Initialize(Environment environment)
        {
            _environment = environment;
            
            // A new collection is built on every Initialize, and the previous one is not cleared
            // here.
            _fxCollection = new InGameFxCollection(_fxService, _environment);
        }

        public override void Reset()
        {
	        if (_fxCollection != null)
	        {
		        _fxCollection.Clear();
	        }
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Update(Environment environment)
        {
        }

        public virtual void PlayInGameFxBehaviour(FxEnum fxType, Agent sourceAgent, float lifetime, params object[] parameters)
        {
	        // Only stopped is bound here; a null result means nothing was added and nothing is
	        // bound.
	        var fxBehaviour = _fxCollection.AddFxBehaviour(fxType, sourceAgent, owner, lifetime, parameters);

	        if (fxBehaviour != null)
	        {
		        fxBehaviour.stopped.Bind(OnFxBehaviourStopped);
	        }
        }

        public virtual void StopInGameFxBehaviour(FxEnum fxType)
        {
            ReleaseFxBehaviour(fxType);
        }

        protected virtual void ReleaseFxBehaviour(FxEnum fxType)
        {
	        // Before Initialize there is no collection, and the call does nothing.
	        if (_fxCollection != null)
	        {
		        _fxCollection.RemoveFxBehaviour(fxType);
	        }
        }

        protected virtual void OnFxBehaviourStopped(FxEnum fxType)
        {
	        ReleaseFxBehaviour(fxType);
        }
    }
}
