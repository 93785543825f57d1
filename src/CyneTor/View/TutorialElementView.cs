using System.Collections.Generic;
using Valmetec.View;
using CyneTor.Event;
using UnityEngine;

namespace CyneTor.View
{
	/// <inheritdoc />
	/// <summary>
	/// A UI element a tutorial step can point at. It registers itself in the <see cref="T:CyneTor.Model.UIModel" />
	/// under its key: its prefix alone when static, else its prefix and the id of what it shows (<see cref="M:CyneTor.View.TutorialElementView.SetRef(System.UInt32)" />).
	/// </summary>
	public class TutorialElementView : AbstractView
	{
		public string prefix = string.Empty;
		public bool isStatic;
		public List<RectTransform> hitZones = new List<RectTransform>();
		public RenderMode canvasRenderMode = RenderMode.ScreenSpaceOverlay;
		public bool isObsolete;

		private string _key = string.Empty;
		public string key { get { return _key; } }

		public override void Initialize()
		{
			if (isStatic)
			{
				Register(prefix);
			}
		}

		public void SetRef(uint id)
		{
			// Key is the prefix followed by the id: prefix "tile" and id 12 give "tile12".
			Register(prefix + id);
		}

		private void Register(string newKey)
		{
			// An empty key, as for a static element with no prefix, is not registered, and any
			// earlier key is kept.
			if (string.IsNullOrEmpty(newKey))
			{
				return;
			}

			_key = newKey;
			isObsolete = false;
			Dispatcher.Dispatch(new RegisterTutorialEvent(RegisterTutorialEvent.REGISTER_KEY, _key, this));
		}

		private void OnDestroy()
		{
			// Flagged obsolete even when it was never registered.
			isObsolete = true;
			if (!string.IsNullOrEmpty(_key))
			{
				// Only an element that registered sends FORGET, using its last key.
				Dispatcher.Dispatch(new RegisterTutorialEvent(RegisterTutorialEvent.FORGET, _key, this));
			}
		}
	}
}
