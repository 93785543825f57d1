/*
 * Popup that stores an energy id and broadcasts it each time it is shown. SetPopup should be
 * called before Show, because Show raises onRefresh with whatever id is stored, which is 0 if none
 * was set.
 */
using Jalratix;
using Signal;

namespace CyneTor.Type
{
    public class BuyQuickItemPopup : AbstractPopupView
    {
        private uint _energyId;
        protected Signal<uint> _onRefresh = new Signal<uint>();
        public Signal<uint> onRefresh
        {
            get { return _onRefresh; }
        }

        public override void Initialize()
        {

        }

        public override void Show(PopupSequence sequence)
        {
            base.Show(sequence);
            onRefresh.Execute(_energyId);
        }

        public override void Hide()
        {
            base.Hide();
        }

        public void SetPopup(uint energyId)
        {
            _energyId = energyId;
        }
    }
}
