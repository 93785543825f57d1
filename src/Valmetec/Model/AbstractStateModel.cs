using Signal;

namespace Valmetec.Model
{
    public abstract class AbstractStateModel : IModel, IWaitableModel
    {

        Signal<ModelState> _stateChanged = new Signal<ModelState>();
        public Signal<ModelState> stateChanged
        {
            get { return _stateChanged; }
        }

        /// <summary>
        /// Use to reset the model
        /// </summary>
        public virtual void Reset()
        {
            // Reset only disposes the signal; the state keeps its current value.
            _stateChanged.Dispose();
        }

        /// <summary>
        /// Never use this methode per se
        /// This method is call by the framework
        /// </summary>
        public virtual void Destroy()
        {
            _stateChanged.Dispose();
        }

        ModelState _state = ModelState.INITALIZE;

        /// <summary>
        /// Use this property to set the state to READY when you model need to be draw later
        /// </summary>
        public ModelState state
        {
            get
            {
                return _state;
            }
            set
            {
                // Assigning the current value raises nothing.
                if (value != _state)
                {
                    _state = value;
                    _stateChanged.Execute(_state);
                    // The signal is disposed after each notification, so a callback added before
                    // one change is not kept for the next.
                    _stateChanged.Dispose();
                }
            }
        }
    }
}
