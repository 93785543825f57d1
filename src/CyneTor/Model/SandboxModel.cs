/*
 * Holds sandbox scenario state: a running flag, the scenario path, and three parameterless signals
 * for start, loop and stop. Nothing here fires those signals or changes the flag, and Destroy and
 * Reset both do nothing.
 */
using Valmetec.Model;
using Signal;
using CyneTor.Type;

namespace CyneTor.Model
{
	public class SandboxModel: IModel {
		public bool scenarioRunning;
		public string scenarioPath = string.Empty;

		Signal.Signal _scenarioStopped = new Signal.Signal();
		public Signal.Signal scenarioStopped 
        {
			get { return _scenarioStopped; }
		}

        Signal.Signal _scenarioLooped = new Signal.Signal();
        public Signal.Signal scenarioLooped 
        {
			get { return _scenarioLooped; }
		}

        Signal.Signal _scenarioStarted = new Signal.Signal();
        public Signal.Signal scenarioStarted 
        {
			get { return _scenarioStarted; }
		}

		public void Destroy() {
		}

		public void Reset() {
		}
	}
}
