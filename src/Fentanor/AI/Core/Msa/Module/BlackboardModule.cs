using Fentanor.Collection;
using Signal;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// BlackboardModule holds the agent's data; the variables of its trees and FSMs live there. A value set
    /// in its data tells the listeners of changed.
    /// </summary>
    public class BlackboardModule : AbstractModule
    {
        private DataContainer _data = null;

        private Signal<BlackboardModule, string> _changed = new Signal<BlackboardModule, string>();

        public BlackboardModule() : this(new DataContainer())
        {
        }

        public BlackboardModule(DataContainer data)
        {
            // Without data, the module gets an empty container.
            _data = data ?? new DataContainer();
            // Relays each key the container reports as changed, with this module as sender; the
            // binding is never removed here.
            _data.changed.Bind(key => _changed.Execute(this, key));
        }

        public DataContainer data { get { return _data; } }

        public Signal<BlackboardModule, string> changed { get { return _changed; } }

        public void Set<T>(string key, T value)
        {
            _data.Set<T>(key, value);
        }

        public override void Initialize(Environment environment)
        {
        }

        public override void Update(Environment environment)
        {
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        /// <summary>
        /// Reset leaves the data as it is.
        /// </summary>
        public override void Reset()
        {
        }

        public override global::System.Type Type()
        {
            return typeof(BlackboardModule);
        }
    }
}
