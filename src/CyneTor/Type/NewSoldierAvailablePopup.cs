/*
 * Popup view announcing a soldier. SetPopup stores a soldier id and two optional follow-up events,
 * and each Show raises onRefresh with the stored id. The two Dispatch methods send at most one
 * stored event through the given dispatcher. Whichever of them fires first clears both events, so
 * any later call to either method does nothing until SetPopup stores new ones. When no close event
 * was stored, DispatchCloseEvent does nothing and leaves the activate event in place.
 */
using Signal;
using Jalratix;
using Valmetec.Event;

namespace CyneTor.Type 
{
	public class NewSoldierAvailablePopup : AbstractPopupView
	{
		uint _soldierId;
		protected Signal<uint> _onRefresh = new Signal<uint>();
		IEvent _closePostEvent;
		IEvent _activatePostEvent;

		public NewSoldierAvailablePopup()
		{
		}
		public Signal<uint> onRefresh
		{
			get
			{
				return _onRefresh;
			}
		}

		public override void Initialize()
		{
		}

		public override void Show(PopupSequence sequence)
		{
			base.Show(sequence);
			onRefresh.Execute(_soldierId);
		}

		public override void Hide()
		{
			base.Hide();
		}

		public void SetPopup(uint soldierId, IEvent closePostEvent = null, IEvent activatePostEvent = null)
		{
			_soldierId = soldierId;
			_closePostEvent = closePostEvent;
			_activatePostEvent = activatePostEvent;
		}

		public void DispatchCloseEvent(Valmetec.EventDispatcher.Dispatcher dispatcher)
		{
			if (_closePostEvent != null)
			{
				dispatcher.Dispatch(_closePostEvent);
				_closePostEvent = null; 
				_activatePostEvent = null;
			}
		}

		public void DispatchActivateEvent(Valmetec.EventDispatcher.Dispatcher dispatcher)
		{
			if (_activatePostEvent != null)
			{
				dispatcher.Dispatch(_activatePostEvent);
				_closePostEvent = null;
				_activatePostEvent = null;
			}
		}
}
}
