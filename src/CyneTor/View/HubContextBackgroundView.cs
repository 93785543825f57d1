/*
 * Keeps a background root as it is during the NONE, INIT and BOOT states and hides it at the first
 * other state. Once the model is fetched, it binds to state changes and checks the current state
 * at once. After hiding, it unbinds, so the root is never shown again by this class.
 */
using Jalratix;
using Valmetec;
using ZalroZa;
using Valmetec.View;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using CyneTor.Controller;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.Widget;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
	public class HubContextBackgroundView : AbstractView
	{
		[SerializeField] private GameObject _root;

		private ApplicationStateHistoryModel _applicationStateHistoryModel;

		public override void Initialize()
		{
			_applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
		}

		public override void InitializationComplete()
		{
			_applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
			ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
		}

		private void ApplicationStateChangedHandler(int state)
		{
			// Nothing here activates the root; it keeps its scene state until the first state past
			// boot.
			if (state != (int)ApplicationStateEnum.NONE && state != (int)ApplicationStateEnum.INIT && state != (int)ApplicationStateEnum.BOOT)
			{
				_root.SetActive(false);
				_applicationStateHistoryModel.applicationStateChanged.Unbind(ApplicationStateChangedHandler);
			}
		}
	}
}
