/*
 * Completes a store purchase described by a StoreEvent. It finds the store and the bought slot,
 * credits the player with what that slot yields, and records those gains in the reward model's
 * storeGains. It then charges the price and lowers the stock. The store's itemIds, quantities,
 * currencies, prices and stock lists are read in parallel at the event's item index.
 * CreationComplete must run before Execute, because it fetches the models Execute uses.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class BuyItemController : AbstractController
	{
		private PlayerModel _playerModel;
		private ItemsModel _itemsModel;
		private StoreModel _storeModel;
		private LootTableModel _lootTableModel;
		private RewardModel _rewardModel;

		public BuyItemController ()
		{
		}

		public override void CreationComplete ()
		{
			_playerModel = AbstractContextAccessor.GetModel<PlayerModel> (this);
			_itemsModel = AbstractContextAccessor.GetModel<ItemsModel> (this);
			_storeModel = AbstractContextAccessor.GetModel<StoreModel> (this);
			_lootTableModel = AbstractContextAccessor.GetModel<LootTableModel> (this);
			_rewardModel = AbstractContextAccessor.GetModel<RewardModel> (this);
		}

		public override void Execute ()
		{
			StoreEvent e = GetEvent<StoreEvent> ();
			Store store = _storeModel.storeIdToStore [e.storeId];
			// The config's type selects one of three ways of crediting the player.
			ItemConfig itemConfig = _itemsModel.itemIdToItemConfig [store.itemIds [e.itemIndex]];

			if (itemConfig.type == ItemTypeEnum.BUNDLE) {
				BundleItemConfig bundleItemConfig = (BundleItemConfig)itemConfig;
				_rewardModel.storeGains.Clear ();

				// Bundle itemIds and quantities are parallel lists, so entry i of one pairs with
				// entry i of the other.
				for (int i = 0; i < bundleItemConfig.itemIds.Count; i++) {
					_playerModel.AddItems (bundleItemConfig.itemIds [i], bundleItemConfig.quantities [i]);
					_rewardModel.storeGains [bundleItemConfig.itemIds [i]] = bundleItemConfig.quantities [i];
				}
			} else if (itemConfig.type == ItemTypeEnum.GATCHA) {
				// The loot table is looked up by the bought item's own config id, so every gacha
				// item needs a table under that id.
				LootTable lootTable = _lootTableModel.lootTableIdToLootTable [itemConfig.id];
				GiveFakeRewardHelper.GiveFakeReward (_rewardModel.storeGains, lootTable, 1);

				foreach (var item in _rewardModel.storeGains) {
					_playerModel.AddItems (item.Key, item.Value);
				}
			} else {
				// Plain items credit the slot's own quantity; storeGains is cleared first so it
				// lists only this purchase.
				_playerModel.AddItems (store.itemIds [e.itemIndex], store.quantities [e.itemIndex]);
				_rewardModel.storeGains.Clear ();
				_rewardModel.storeGains [store.itemIds [e.itemIndex]] = store.quantities [e.itemIndex];
			}

			// Runs after every branch; the slot's currency type is mapped to the item id the
			// player spends.
			_playerModel.RemoveItems (ItemIdHelper.itemTypeToItemId [store.currencies [e.itemIndex]], store.prices [e.itemIndex]);

			// The guard keeps stock from going below zero; this method itself does not refuse a
			// purchase at zero stock.
			if (store.stock [e.itemIndex] >= 1) {
				store.stock [e.itemIndex]--;
			}
		}

		public override void Reset ()
		{
		}
	}
}
