/*
 * Base for the battle flow states. Start subscribes a state to its model signals through Bind.
 * When the state's work is done, Complete dispatches a CHANGE_STATE event for each successor whose
 * id matches the requested next state, then unbinds.
 */
using RenleTia;
using Valmetec.Event;
using Valmetec.EventDispatcher;

using CyneTor.Enum;
using CyneTor.Event;

using System.Collections.Generic;

namespace CyneTor.Type
{
	public abstract class AbstractBattleState : IContextAccessor
	{
		/// <summary>
		/// Candidate next states; a transition happens only toward a state listed here.
		/// </summary>
		public List<AbstractBattleState> successors = new List<AbstractBattleState>();

		protected Dispatcher _dispatcher;
		protected bool _isBinded;

		public abstract BattleStateEnum id { get; }

		public AbstractBattleState()
		{
			// The dispatcher is read from the current context, so states must be built once that
			// context exists.
			_dispatcher = ContextHandler.GetInstance().CurrentContext.dispatcher;
		}

		public virtual void Start()
		{
			if (!_isBinded)
			{
				Bind();
			}
		}

		protected virtual void Bind()
		{
			_isBinded = true;
		}

		protected virtual void Unbind()
		{
			_isBinded = false;
		}

		protected virtual void Complete(BattleStateEnum state)
		{
			DispatchChangeStateEvent(state);
		}

		protected virtual void DispatchChangeStateEvent(BattleStateEnum state)
		{
			int count = successors.Count;
			for (int i = 0; i < count; ++i)
			{
				if (successors[i] != null && successors[i].id == state)
				{
					_dispatcher.Dispatch(new BattleStateEvent(BattleStateEvent.CHANGE_STATE, successors[i]));
				}
			}

			// Unbinds even when no successor matched and nothing was dispatched.
			Unbind();
		}

		public virtual void Dispose()
		{
			if (!_isBinded)
			{
				return;
			}

			Unbind();

			// Unbind has already reset the flag, so a re-entrant Dispose on this state returns
			// early; successors are detached before each one is disposed.
			AbstractBattleState[] states = successors.ToArray();
			successors.Clear();

			int count = states.Length;
			for (int i = 0; i < count; ++i)
			{
				states[i].Dispose();
			}
		}
	}
}
