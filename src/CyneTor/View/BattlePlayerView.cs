/*
 * Shows or hides the _root object so it is active only while the application state is BATTLE. It
 * applies the current state once at startup and then follows every later state change.
 */
namespace CyneTor.View
{
    using Valmetec.View;
    using UnityEngine;
	using ValmetecHistory.Model;
	using CyneTor.Type.Enum;

	public class BattlePlayerView : AbstractView
    {
        [SerializeField]
        private GameObject _root;
        
        private ApplicationStateHistoryModel _applicationStateHistoryModel;

		public BattlePlayerView()
		{
		}
        
        public override void Initialize()
        {
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
        }
        
        public override void InitializationComplete()
        {
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);

            // Applied once by hand so the root matches the state already current at startup,
            // instead of waiting for the next change.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ApplicationStateChangedHandler(int applicationState)
        {
            _root.SetActive(applicationState == (int)ApplicationStateEnum.BATTLE);
        }

    }
}
