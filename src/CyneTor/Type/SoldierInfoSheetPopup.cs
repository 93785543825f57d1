/*
 * Soldier info popup whose close button pops the view and stops its sequence. ForceOpen shows
 * nothing itself; it only raises onRefresh with the requested tab index.
 */
using Signal;
using Jalratix;

namespace CyneTor.Type 
{
	public class SoldierInfoSheetPopup : AbstractPopupView
	{
		[UnityEngine.SerializeField]
		SF_BasicButton _closeButton;
		protected Signal<int> _onRefresh = new Signal<int>();

		public SoldierInfoSheetPopup()
		{
		}
		public Signal<int> onRefresh
		{
			get
			{
				return _onRefresh;
			}
		}

		public override void Initialize()
		{
			_closeButton.onClick.AddListener(ClosePopup);
		}

		public void ForceOpen(int tabToOpenOn)
        {
			_onRefresh.Execute(tabToOpenOn);
        }

		public override void Hide()
		{
			base.Hide();
		}

		public void ClosePopup(int value)
        {
			currentSequence.PopView();
			currentSequence.StopSequence();
        }
	}
}
