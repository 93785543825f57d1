using Valmetec.View;
using ValmetecHistory.Model;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
	/// <inheritdoc />
	/// <summary>
	/// Removes the background captured in an application state once the application leaves that state
	/// (a new one is captured when the state is shown again), so that <see cref="T:CyneTor.View.BlurredBackgroundView" />
	/// always shows the background of a state still on screen.
	/// </summary>
	public class BackgroundView : AbstractView
	{
		private ApplicationStateHistoryModel _applicationStateHistoryModel;
		private BackgroundModel _backgroundModel;
		/// <summary>
		/// Stays -1 until Initialize copies the current state id.
		/// </summary>
		private int _lastState = -1;

		/*
		===============================
		MCV
		===============================
		*/
		public override void Initialize()
		{
			_backgroundModel = GetModel<BackgroundModel>();

			_applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
			_applicationStateHistoryModel.applicationStateChanged.Bind(OnApplicationStateChanged);
			// Seeding with the current state makes the first change remove the background of the
			// state actually being left.
			_lastState = _applicationStateHistoryModel.currentStateId;
		}

		private void OnDestroy()
		{
			if (_applicationStateHistoryModel != null)
			{
				if (_applicationStateHistoryModel.applicationStateChanged.HasCallback(OnApplicationStateChanged))
				{
					_applicationStateHistoryModel.applicationStateChanged.Unbind(OnApplicationStateChanged);
				}
			}
		}

		/*
		===============================
		CONTROLLER
		===============================
		*/
		private void OnApplicationStateChanged(int state)
		{
			// Nothing is dispatched when the same state is reported again or when no background
			// was captured for the state being left.
			if (_lastState != state && _backgroundModel.GetBackground((ApplicationStateEnum)_lastState) != null)
			{
				Dispatcher.Dispatch(new BackgroundEvent(BackgroundEvent.REMOVE, (ApplicationStateEnum)_lastState, null));
			}
			_lastState = state;
		}
	}
}
