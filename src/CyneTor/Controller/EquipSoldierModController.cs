/*
 * Equips a gear item into one mod slot of a soldier by sending a "gear.assign" request, then
 * applies the change locally once the request succeeds. Execute finds which item the slot takes at
 * the soldier's current gear level and keeps the soldier, slot and item in fields.
 * NetworkActivitySuccess reads those fields back, so it depends on the Execute call that came
 * before it.
 */
using Valmetec.Controller;
using RenleTia;
using Valmetec.Model;
using Valmetec.Network;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class EquipSoldierModController : NetworkAbstractCommonController
	{
		SoldiersModel _soldiersModel;

		uint _soldierId;
		int _slot;
		uint _itemId;

		public EquipSoldierModController() : base()
		{
		}

		public override void CreationComplete()
		{
			base.CreationComplete();
			_soldiersModel = this.GetModel<SoldiersModel>();
		}

		public override void Execute()
		{
			SoldierModEvent e = GetEvent<SoldierModEvent>();
			_soldierId = e.soldierId;
			_slot = e.slotIndex;

			SoldierConfig config = _soldiersModel.soldierConfigs[e.soldierId];
			SoldierProgression soldierProgression = _playerModel.soldierIdToSoldierProgression[e.soldierId];
			// The slot config is indexed first by the soldier's gear level and then by slot index,
			// so the same slot can take a different item at each gear level.
			_itemId = config.soldierModLevelToSoldierModSlotConfig[soldierProgression.gearLevel][e.slotIndex].gearItemId;

			// The request numbers slots from one, so slot index 0 is sent as slot 1.
			_params["slot"] = e.slotIndex + 1;
			_params["soldierReference"] = e.soldierId;
			_params["gearReference"] = _itemId;
			PushActivity(new Activity("gear.assign", _params, _networkCommonReponseModel, false));
		}


		public override void NetworkActivitySuccess()
		{
			base.NetworkActivitySuccess();

			SoldierConfig config = _soldiersModel.soldierConfigs[_soldierId];
			SoldierProgression soldierProgression = _playerModel.soldierIdToSoldierProgression[_soldierId];
			_playerModel.RemoveItems(_itemId, 1);
			// Sets the slot's bit in the equipped mask, for example slot 2 ORs in 1 << 2 = 4; a
			// bit that is already set stays set.
			soldierProgression.slotEquipped = soldierProgression.slotEquipped | (1 << _slot);

			// Recomputes the soldier's stats into the calculated Stat object kept per soldier id.
			soldierProgression.UpdateStat(_playerModel.soldierIdToCalculatedStat[soldierProgression.soldierId], config);

			_playerModel.SortSoldierProgression();

			_playerModel.soldierModEquipped.Execute(_soldierId);

			// Resets the fields to their idle values (slot -1) so no data from this request
			// carries over to the next one.
			_soldierId = 0;
			_slot = -1;
			_itemId = 0;
		}
	}
}
