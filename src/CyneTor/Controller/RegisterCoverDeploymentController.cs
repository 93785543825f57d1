/*
 * Collects cover objects as they register and signals once the number of registered covers matches
 * the cover count of the current battle's scene template.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.AiSmartObject;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class RegisterCoverDeploymentController : AbstractController
	{
		private BattleModel _battleModel;
		private ArenaModel _arenaModel;

		public RegisterCoverDeploymentController ()
		{
		}

		public override void CreationComplete ()
		{
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
			_arenaModel = AbstractContextAccessor.GetModel<ArenaModel> (this);
		}

		public override void Reset ()
		{
		}

		public override void Execute ()
		{
			CoverSmartObjectComponent cover = GetEvent<RegisterCoverEvent> ().cover;

			// Keyed by cover index, so registering the same index again replaces the entry and
			// does not raise the count.
			_battleModel.coverIndexToSmartObject [cover.coverIndex] = cover.cover;
			// With a template coverCount of 6, the sixth distinct index sets the ready flag and
			// fires coverCreated.
			if (_battleModel.coverIndexToSmartObject.Count == _arenaModel.templateNameToCoverTemplateConfig [_battleModel.currentConfig.templateSceneName].coverCount) {
				_battleModel.coverReadyForDeployment = true;
				_battleModel.coverCreated.Execute ();
			}
		}
	}
}
