/*
 * Starts a sandbox scenario by storing its path and marking it as running. scenarioStarted fires
 * only after both are set, so listeners read the new path and state.
 */
using ZalroZa;
using Valmetec.Controller;
using RenleTia;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;

namespace CyneTor.Controller
{
	public class StartScenarioController : AbstractController
	{
		public StartScenarioController() : base()
		{
		}

		private SandboxModel _sandboxModel;

		public override void CreationComplete()
		{
			_sandboxModel = this.GetModel<SandboxModel>();
		}

		public override void Execute()
		{
			SandboxScenarioEvent e = GetEvent<SandboxScenarioEvent>();
			_sandboxModel.scenarioPath = e.path;
			_sandboxModel.scenarioRunning = true;
			_sandboxModel.scenarioStarted.Execute();
		}

		public override void Reset()
		{
		}
	}
}
