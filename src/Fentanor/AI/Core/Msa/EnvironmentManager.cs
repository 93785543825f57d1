/*
 * Keeps one registry for the whole process, reached through the static instance, that maps each
 * layer number to its Environment. Adding an environment replaces any environment already
 * registered on that layer and raises environmentAdded with the layer. Removal only succeeds for
 * the environment currently registered on its layer; it then raises environmentRemoved.
 */
using System.Collections.Generic;
using Signal;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// EnvironmentManager: the environments of the scene, found by their layer.
    /// </summary>
    public class EnvironmentManager
    {
        private static EnvironmentManager _instance = new EnvironmentManager();

        private Dictionary<int, Environment> _environments = new Dictionary<int, Environment>();

        private Signal<int> _environmentAdded = new Signal<int>();

        private Signal<int> _environmentRemoved = new Signal<int>();

        public static EnvironmentManager instance
        {
            get
            {
                return _instance;
            }
        }

        public Signal<int> environmentAdded
        {
            get
            {
                return _environmentAdded;
            }
        }

        public Signal<int> environmentRemoved
        {
            get
            {
                return _environmentRemoved;
            }
        }

        public Environment GetEnvironment(int layer)
        {
            Environment environment;
            return _environments.TryGetValue(layer, out environment) ? environment : null;
        }

        public void AddEnvironment(int layer, Environment environment)
        {
            // An environment that is replaced this way gets no removal signal.
            _environments[layer] = environment;
            _environmentAdded.Execute(layer);
        }

        public void RemoveEnvironment(Environment environment)
        {
            // Keeps a stale environment from unregistering a newer one that has since taken over
            // the same layer.
            if (GetEnvironment(environment.layer) != environment) return;
            _environments.Remove(environment.layer);
            _environmentRemoved.Execute(environment.layer);
        }
    }
}
