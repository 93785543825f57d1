using Fentanor.Collection;
using Signal;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// BlackboardModule holds the agent's data; the variables of its trees and FSMs live there.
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
            _data = data ?? new DataContainer();
        }

        public DataContainer data { get { return _data; } }

        public Signal<BlackboardModule, string> changed { get { return _changed; } }

        /// <summary>
        /// Sets a value and tells the listeners of changed.
        /// </summary>
        public void Set<T>(string key, T value)
        {
            _data.Set<T>(key, value);
            _changed.Execute(this, key);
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

        public override void Reset()
        {
        }

        public override global::System.Type Type()
        {
            return typeof(BlackboardModule);
        }
    }
}
