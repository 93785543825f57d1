/*
 * Popup view that keeps the gear slot number given to SetPopup. Each Show runs the base Show and
 * then raises onRefresh with that slot. SetPopup must therefore run before Show; otherwise
 * listeners receive the previous slot, or zero.
 */
using Jalratix;
using Signal;
using System;

namespace CyneTor.Type 
{
	public class GearEquipConfirmPopup : AbstractPopupView
	{
		int _gearSlotToEquip;
		protected Signal<int> _onRefresh = new Signal<int>();

		public GearEquipConfirmPopup()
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
		}

		public override void Show(PopupSequence sequence)
		{
			base.Show(sequence);
			onRefresh.Execute(_gearSlotToEquip);
		}

		public override void Hide()
		{
			base.Hide();
		}

		public void SetPopup(int gearSlotToEquip)
		{
			_gearSlotToEquip = gearSlotToEquip;
		}
	}
}
