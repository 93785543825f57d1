/*
 * Keeps one background texture per application state and the order in which states were added, and
 * treats the newest entry as the background to show. Each add or remove raises
 * lastBackgroundChanged with that newest state as an int, or with -1 once no state is left.
 */
using System.Collections.Generic;
using Valmetec.Model;
using Signal;
using CyneTor.Type.Enum;
using UnityEngine;

namespace CyneTor.Model
{
	public class BackgroundModel : IModel
	{
		private Dictionary<ApplicationStateEnum, Texture2D> _applicationStateToBackgrounds = new Dictionary<ApplicationStateEnum, Texture2D>();

		/// <summary>
		/// Re-adding a state appends it again, so the same state can appear more than once in this
		/// list.
		/// </summary>
		private List<ApplicationStateEnum> _orderedBackroundStates = new List<ApplicationStateEnum>();

		private Signal<int> _lastBackgroundChanged = new Signal<int>();

		public int lastBackgroundState
		{
			get
			{
				return ((this._orderedBackroundStates.Count <= 0) ? (-1) : ((int)this._orderedBackroundStates[this._orderedBackroundStates.Count - 1]));
			}
		}

		public Signal<int> lastBackgroundChanged
		{
			get
			{
				return this._lastBackgroundChanged;
			}
		}

		public void Destroy()
		{
			this._applicationStateToBackgrounds.Clear();
		}

		public void Reset()
		{
			this._applicationStateToBackgrounds.Clear();
		}

		public void AddBackground(ApplicationStateEnum applicationState, Texture2D background)
		{
			if (!this._applicationStateToBackgrounds.ContainsKey(applicationState))
			{
				this._applicationStateToBackgrounds.Add(applicationState, background);
			}
			else
			{
				this._applicationStateToBackgrounds[applicationState] = background;
			}
			this._orderedBackroundStates.Add(applicationState);
			this._lastBackgroundChanged.Execute((int)applicationState);
		}

		/// <summary>
		/// List.Remove drops only the first occurrence. Example: add A and then B, which signals B;
		/// remove B, which signals A; remove A, which empties the list and signals -1.
		/// </summary>
		public void RemoveBackground(ApplicationStateEnum applicationState)
		{
			this._applicationStateToBackgrounds.Remove(applicationState);
			this._orderedBackroundStates.Remove(applicationState);
			this._lastBackgroundChanged.Execute((this._orderedBackroundStates.Count <= 0) ? (-1) : ((int)this._orderedBackroundStates[this._orderedBackroundStates.Count - 1]));
		}

		/// <summary>
		/// Returns null for a state that has no texture instead of throwing.
		/// </summary>
		public Texture2D GetBackground(ApplicationStateEnum applicationState)
		{
			return this._applicationStateToBackgrounds.ContainsKey(applicationState) ? this._applicationStateToBackgrounds[applicationState] : null;
		}
	}
}
