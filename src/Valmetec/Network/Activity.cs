using System.Collections.Generic;
using Valmetec.Model;

namespace Valmetec.Network
{
    /// <summary>
    /// An action sent to the game server: its name, its parameters and the model its answer fills.
    /// </summary>
    public class Activity
    {
        private string _name;
        private Dictionary<string, object> _parameters;
        private IModel _response;
        private bool _showLoading;

        /// <summary>
        /// response may be null. NetworkService then still checks the answer's status but fills no
        /// model.
        /// </summary>
        public Activity(string name, Dictionary<string, object> parameters, IModel response, bool showLoading = true)
        {
            _name = name;
            _parameters = parameters;
            _response = response;
            _showLoading = showLoading;
        }

        /// <summary>
        /// An activity built this way has no response model, so a 2xx answer only reaches the
        /// callback.
        /// </summary>
        public Activity(string name, Dictionary<string, object> parameters, bool showLoading) : this(name, parameters, null, showLoading)
        {
        }

        public string name
        {
            get { return _name; }
        }

        public Dictionary<string, object> parameters
        {
            get { return _parameters; }
        }

        public IModel response
        {
            get { return _response; }
        }

        /// <summary>
        /// Whether a slow answer is reported (lowConnection)
        /// </summary>
        public bool showLoading
        {
            get { return _showLoading; }
        }
    }
}
