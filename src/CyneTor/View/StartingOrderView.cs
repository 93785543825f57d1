/*
 * Shows a banner when one of the player's selected orders becomes active in battle. At ARENA_SETUP
 * it binds to the state change signal of each order index, from 0 up to the ORDER_COUNT constant.
 * At BATTLE_END, or when the view is destroyed, it unbinds those signals and hides the banner. The
 * order count is read once in InitializationComplete, and the binding and unbinding loops depend
 * on it.
 */
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.UnityComponent;
using UnityEngine;

namespace CyneTor.View
{
	/// <summary>
	/// Announces an order of the player's selection when it becomes active in battle: its icon and name, with the
	/// <see cref="T:CyneTor.UnityComponent.StartingOrderBehaviour" /> show and hide animation.
	/// </summary>
	public class StartingOrderView : AbstractView
	{
		[SerializeField]
		private StartingOrderBehaviour _startingOrderBehaviour;

		private OrdersModel _ordersModel;
		private BattleModel _battleModel;
		private ConstantModel _constantModel;

		private int _orderCount;
		private bool _ordersBound;

		public StartingOrderView() {}

		public override void Initialize()
		{
			_ordersModel = GetModel<OrdersModel>();
			_battleModel = GetModel<BattleModel>();
			// The constant model is read only in InitializationComplete, where the order count
			// comes from it.
			_constantModel = WaitModel<ConstantModel>();
		}

		public override void InitializationComplete()
		{
			// The order count sets the upper bound of both loops over order indices, so it has to
			// be read before the battle signal is bound.
			_orderCount = (int)_constantModel.idToConstant[ConstantIdHelper.ORDER_COUNT];
			_startingOrderBehaviour.SetActive(false);

			_battleModel.battleStateChanged.Bind(OnBattleStateChanged);
		}

		private void OnDestroy()
		{
			if (_battleModel != null && _battleModel.battleStateChanged.HasCallback(OnBattleStateChanged))
			{
				_battleModel.battleStateChanged.Unbind(OnBattleStateChanged);
			}
			UnbindOrders();
		}

		private void OnBattleStateChanged(BattleStateEnum battleState)
		{
			if (battleState == BattleStateEnum.ARENA_SETUP)
			{
				// Unbinds first, so a second ARENA_SETUP does not bind the handler twice to the
				// same order signal.
				UnbindOrders();
				for (int i = 0; i < _orderCount; i++)
				{
					_ordersModel.GetOrderStateChange(i).Bind(OnOrderStateChanged);
				}
				_ordersBound = true;
			}
			else if (battleState == BattleStateEnum.BATTLE_END)
			{
				UnbindOrders();
				_startingOrderBehaviour.SetActive(false);
			}
		}

		private void UnbindOrders()
		{
			// Does nothing if the orders were never bound or there is no selection. This path runs
			// from OnDestroy too, even for a view that never reached ARENA_SETUP.
			if (!_ordersBound || _ordersModel.selectedIds == null)
			{
				return;
			}
			for (int i = 0; i < _orderCount; i++)
			{
				if (_ordersModel.GetOrderStateChange(i).HasCallback(OnOrderStateChanged))
				{
					_ordersModel.GetOrderStateChange(i).Unbind(OnOrderStateChanged);
				}
			}
			// Cleared so that a later call returns early until the next ARENA_SETUP binds the
			// orders again.
			_ordersBound = false;
		}

		private void OnOrderStateChanged(OrderConfig config, OrderStateEnum state)
		{
			// Only the ACTIVE state plays the banner; every other state of an order is ignored.
			if (state == OrderStateEnum.ACTIVE)
			{
				_startingOrderBehaviour.SetIcon(config.sprite);
				_startingOrderBehaviour.SetText(config.name);
				_startingOrderBehaviour.Play();
			}
		}
	}
}
