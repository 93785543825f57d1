/*
 * Keeps the AT_COVER tag on an agent while it uses a smart object on the "Cover" layer. The
 * SmartObjectModule is bound at once if present, or when moduleAdded delivers it. The used and
 * ceased signals then add and remove the tag. On cease, the cover's hidden-agent entry is cleared
 * so the cover counts as free. Dispose unbinds what was bound.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Helper;

namespace CyneTor.AI.Watcher
{
	public class HasCoverWatcher : AbstractArchetypePropertyWatcher
	{
		private const string SMART_OBJECT_COVER = "Cover";

		public HasCoverWatcher() { }

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new HasCoverWatcher();
		}

		protected override void Initialize(Environment environment, Agent agent)
		{
			SmartObjectModule smartObjectModule = agent.GetModule<SmartObjectModule>();

			if (smartObjectModule == null)
			{
				agent.moduleAdded.Bind(ModuleAddedHandler);
			}
			else
			{
				BindSmartObjectModule(smartObjectModule);
			}
		}

		private void ModuleAddedHandler(Agent agent, AbstractModule module)
		{
			if (module is SmartObjectModule)
			{
				// Unbinding first means a second SmartObjectModule never binds the handlers again.
				agent.moduleAdded.Unbind(ModuleAddedHandler);
				BindSmartObjectModule(module as SmartObjectModule);
			}
		}

		private void BindSmartObjectModule(SmartObjectModule smartObjectModule)
		{
			// The used signal reports only later uses, so an agent already at cover is tagged
			// here.
			if (smartObjectModule.GetCurrentSmartObject(SMART_OBJECT_COVER) != null)
			{
				AddTag(smartObjectModule.owner, TagHelper.AT_COVER);
			}

			smartObjectModule.used.Bind(SmartObjectUsedHandler);
			smartObjectModule.ceased.Bind(SmartObjectCeasedHandler);

		}

		private void SmartObjectUsedHandler(SmartObjectModule smartObjectModule, Fentanor.AI.Core.Msa.SmartObject smartObject)
		{
			if(smartObject.layer == SMART_OBJECT_COVER)
			{
				AddTag(smartObjectModule.owner, TagHelper.AT_COVER);
			}
		}
		private void SmartObjectCeasedHandler(SmartObjectModule smartObjectModule, Fentanor.AI.Core.Msa.SmartObject smartObject)
		{
			if (smartObject.layer == SMART_OBJECT_COVER)
			{
				// Clearing the hidden agent makes the cover free again for
				// HasSmartCoverNearbyWatcher's search, which accepts covers with no hidden agent.
				smartObject.data.Set<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null);
				RemoveTag(smartObjectModule.owner, TagHelper.AT_COVER);
			}
		}

		public override void Dispose(Agent agent)
		{
			if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
			{
				agent.moduleAdded.Unbind(ModuleAddedHandler);
			}
			SmartObjectModule smartObjectModule = agent.GetModule<SmartObjectModule>();
			// used and ceased are bound together, so checking used alone decides both unbinds.
			if (smartObjectModule != null && smartObjectModule.used.HasCallback(SmartObjectUsedHandler))
			{
				smartObjectModule.used.Unbind(SmartObjectUsedHandler);
				smartObjectModule.ceased.Unbind(SmartObjectCeasedHandler);
			}
		}
	}
}
