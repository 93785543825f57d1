/*
 * Sets up the AI framework once the game is running: one static entry point builds six library
 * objects and calls Load on each, behaviour-tree and watcher libraries first, then the
 * state-machine and symbol libraries.
 */
using UnityEngine;
using Fentanor.AI.BT;
using Fentanor.Loader;
using Fentanor.AI.FSM;
using CyneTor.AI.FSM;
using CyneTor.AiScripts.FsmAction;
using CyneTor.AI.Watcher;
using CyneTor.SymbolEnum;

namespace CyneTor.AI
{
	public class BehaviourInitializer
	{
		/// <summary>
		/// Unity calls this static method by itself at runtime startup, so no game code has to
		/// invoke it.
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		static void OnRuntimeMethodLoad()
		{
			// All six libraries are locals, so this method keeps no reference to them after it
			// returns.
			FSMLibrary fsmLibrary = new FSMLibrary();
			BTLibrary btLibrary = new BTLibrary();

			ProtoFSMLibrary protoFSMLibrary = new ProtoFSMLibrary();
			ProtoWatcherLibrary protoWatcherLibrary = new ProtoWatcherLibrary();
			ProtoBehaviourNodeLibrary protoBehaviourNodeLibrary = new ProtoBehaviourNodeLibrary();
			ProtoSymbolLibrary protoSymbolLibrary = new ProtoSymbolLibrary();

			btLibrary.Load();
			protoBehaviourNodeLibrary.Load();
			protoWatcherLibrary.Load();

			fsmLibrary.Load();
			protoFSMLibrary.Load();
			protoSymbolLibrary.Load();
		}
	}
}
