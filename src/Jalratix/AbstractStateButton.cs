using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalratix
{
	[ExecuteInEditMode]
	[AddComponentMenu("")]
	public abstract class AbstractStateButton : AbstractButton
	{
		#region States

		protected Dictionary<int, IButtonState> _states = new Dictionary<int, IButtonState>();
		/// <summary>
		/// ID of the current state.
		/// </summary>
		protected int _currentStateId = -1;

		#endregion

		#region Tmp evil State init

		/// <summary>
		/// Holds an id requested through ChangeState before any state existed. AddState switches to
		/// it once that id is added. -1 means none.
		/// </summary>
		private int _initialStateId = -1;

		#endregion

		#region MonoBehaviour/AbstractButton override

		protected override void Reset()
		{
			base.Reset();

			_states.Clear();
		}

		protected override void Click()
		{
			_onClick.Invoke(_currentStateId);
		}

		#endregion

		#region Conditions for interactable

		/// <summary>
		/// If the button is interactable.
		/// </summary>
		/// <returns></returns>
		public override bool IsInteractable()
		{
			// When no state is registered under the current id, only the base conditions apply.
			return base.IsInteractable() && (!_states.ContainsKey(_currentStateId) || _states[_currentStateId].isInteractable);
		}

		#endregion

		#region State management

		/// <summary>
		/// Check if the button has the state [stateId] available.
		/// </summary>
		/// <param name="stateId">Id of the state</param>
		/// <returns>True is the state [stateId] is available</returns>
		public bool HasState(int stateId)
		{
			return _states.ContainsKey(stateId);
		}

		/// <summary>
		/// Add a new state.
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		public bool AddState(IButtonState state)
		{
			if (state != null && !_states.ContainsKey(state.stateId))
			{
				_states.Add(state.stateId, state);

				// The first state added becomes current automatically, even if _initialStateId
				// names another id.
				if (_states.Count == 1)
				{
					_currentStateId = state.stateId;

					OnStateChanged();
				}
				else if (_initialStateId != -1 && _initialStateId == state.stateId)
				{
					_currentStateId = _initialStateId;

					OnStateChanged();
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Change current state.
		/// </summary>
		/// <param name="newStateId">ID of the state you want to update for.</param>
		/// <returns>True if the state has been successfully changed, else false.</returns>
		public bool ChangeState(int newStateId)
		{
			if (_currentStateId != newStateId && _states.ContainsKey(newStateId))
			{
				_currentStateId = newStateId;

				OnStateChanged();
				return true;
			}
			else if (_states.Count == 0)
			{
				_initialStateId = newStateId;

				return true;
			}

			return false;
		}

		protected virtual void OnStateChanged()
		{
			if (_textComponents == null) _textComponents = GetComponentsInChildren<Text>(true);
			if (_imageComponents == null) _imageComponents = GetComponentsInChildren<Image>(true);

			if (_states.ContainsKey(_currentStateId))
				_states[_currentStateId].Update(ref _textComponents, ref _imageComponents, ref _audio);
		}

		#endregion
	}
}
