/*
 * Stops the sandbox scenario by clearing the running flag and then firing scenarioStopped; the
 * stored scenario path is left unchanged.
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
	public class StopScenarioController : AbstractController
	{
		public StopScenarioController() : base()
		{
		}

		private SandboxModel _sandboxModel;

		public override void CreationComplete()
		{
			_sandboxModel = this.GetModel<SandboxModel>();
		}

		public override void Execute()
		{
			_sandboxModel.scenarioRunning = false;
			_sandboxModel.scenarioStopped.Execute();
		}

		public override void Reset()
		{
		}
	}
}
