/*
 * Adds a material to the material model. Execute takes the material and its height from the
 * triggering CreateMaterialEvent and passes both to the model cached in CreationComplete; the
 * controller keeps no state of its own.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class CreateMaterialController : AbstractController
	{
		#region Private Members
		private MaterialModel _materialModel;
		#endregion

		public CreateMaterialController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			_materialModel = this.GetModel<MaterialModel>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			CreateMaterialEvent createMaterialEvent = this.GetEvent<CreateMaterialEvent>();

			_materialModel.AddMaterial(createMaterialEvent.material, createMaterialEvent.height);
		}
		#endregion
	}
}
