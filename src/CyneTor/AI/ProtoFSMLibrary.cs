/*
 * Extends the state-machine loader base with one action and two connections, each handed over with
 * a new instance under a slash-separated path.
 */
using UnityEngine;
using Fentanor.Loader;
using CyneTor.AI.FSM;
using CyneTor.AiScripts.FsmAction;

namespace CyneTor.AI
{
	public class ProtoFSMLibrary : AbstractFSMLoader
	{
		public override void Load()
		{
			base.LoadFSMAction("Agent/Kill [HealthModule]", new KillFSMAction());

            base.LoadFSMConnection("Combat/Is Dead?", new IsDeadFSMConnection());
            base.LoadFSMConnection("Combat/Is Alive?", new IsAliveFSMConnection());
		}
	}
}
