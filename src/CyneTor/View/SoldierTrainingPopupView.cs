/*
 * Builds a popup for training the selected soldier up to a chosen level, showing the material,
 * currency and stat costs. RefreshAll runs on each popup refresh: it hides the content, takes the
 * current progression and stats, and dispatches a TRAINING_INFO request.
 * TrainingMaterialsRefreshed handles the reply once, picks the highest affordable level and shows
 * the content again. After that reply, and after each +/- press, RefreshNetworkValues recomputes
 * the preview and button states from _newLevel. Confirm dispatches a training event for the chosen
 * level.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalroZa;
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using CyneTor.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using ValmetecLang.Model;
using ValmetecLang.Service;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
	public class SoldierTrainingPopupView : AbstractView
	{
		[SerializeField]
		private CustomText _title;

		[SerializeField]
		private CustomText _subtitle;

		[SerializeField]
		private CustomText _newLevelValue;

		[SerializeField]
		private CustomText _maxLevelValue;

		[SerializeField]
		private CustomText _newLevelText;

		[SerializeField]
		private CustomText _consumedTrainingMatsText;

		[SerializeField]
		private CustomText _errorMessage;

		[SerializeField]
		private List<ConsumableItemTileWidget> _consumedTrainingMats;

		[SerializeField]
		private StatsChangeWidget _statsChange;

		[SerializeField]
		private SF_StandardButton _moreButton;

		[SerializeField]
		private SF_StandardButton _lessButton;

		[SerializeField]
		private SF_TitlePriceButton _confirmButton;

		[SerializeField]
		private CurrencyWidget _currency;

		[SerializeField]
		private ControlledByViewPopup _popup;

		[SerializeField]
		private GameObject _root;

		private LoadAssetService _loadAssetService;

		private LangService _langService;

		private PlayerModel _playerModel;

		private ItemsModel _itemModel;

		private SoldiersModel _soldierModel;

		private SoldierConfig _soldierConfig;

		private SoldierProgression _currentProgression;

		/// <summary>
		/// Preview copies adjusted for the chosen level; _currentProgression and _currentStat are
		/// the player model's own instances and are only read.
		/// </summary>
		private SoldierProgression _simulatedProgression;

		private Stat _currentStat;

		private Stat _simulatedStat;

		/// <summary>
		/// Target training level, changed by the +/- handlers and capped at _maxLevel in
		/// RefreshNetworkValues.
		/// </summary>
		private int _newLevel;

		/// <summary>
		/// The training solution's stopLevel, set when the training info reply arrives.
		/// </summary>
		private int _maxLevel;

		public override void Initialize()
		{
			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);
			_langService = AbstractContextAccessor.GetService<LangService>(this);
			_playerModel = WaitModel<PlayerModel>();
			_itemModel = WaitModel<ItemsModel>();
			_soldierModel = WaitModel<SoldiersModel>();
			WaitModel<LangModel>();
		}

		public override void InitializationComplete()
		{
			_popup.onRefresh.Bind(RefreshAll);
			_confirmButton.InitButton();
			// The label is registered for states 3, 2 and 1, but only state 3 calls OnConfirm.
			_confirmButton.SetState(3, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONFIRM").ToUpper(), OnConfirm);
			_confirmButton.SetState(2, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONFIRM").ToUpper());
			_confirmButton.SetState(1, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONFIRM").ToUpper());
			_moreButton.InitButton();
			// Each +/- button acts only in state 0; state 2 shows the sign with no handler.
			_moreButton.SetState(0, "+", OnIncreaseLevel);
			_moreButton.SetState(2, "+");
			_lessButton.InitButton();
			_lessButton.SetState(0, "-", OnDecreaseLevel);
			_lessButton.SetState(2, "-");
		}

		private void OnConfirm(int state)
		{
			_popup.ClosePopup();
			base.Dispatcher.Dispatch(new SoldierTrainingEvent(SoldierEvent.TRAIN_SOLDIER, _soldierConfig.id, _newLevel));
		}

		private void OnIncreaseLevel(int state)
		{
			// There is no bound check here; the button's state and the cap in RefreshNetworkValues
			// limit the range.
			_newLevel++;
			RefreshNetworkValues();
		}

		private void OnDecreaseLevel(int state)
		{
			_newLevel--;
			RefreshNetworkValues();
		}

		public void RefreshAll()
		{
			// Content stays hidden until the training solution arrives; _newLevel starts at the
			// player level and may be replaced by the reply handler.
			_root.SetActive(false);
			_newLevel = _playerModel.playerLevel;
			_soldierConfig = _soldierModel.GetSoldierConfigById(_playerModel.selectedSoldierId);
			_currentProgression = _playerModel.soldierIdToSoldierProgression[_playerModel.selectedSoldierId];
			_currentStat = _playerModel.soldierIdToCalculatedStat[_currentProgression.soldierId];
			_simulatedProgression = new SoldierProgression();
			SoldierProgression.Copy(_currentProgression, _simulatedProgression);
			_simulatedStat = new Stat();
			Stat.Copy(_currentStat, _simulatedStat);
			_title.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "UPGRADE").ToUpper();
			_subtitle.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_LEVEL").Replace("{:SoldierLevel}", _currentProgression.soldierLevel.ToString()).ToUpper();
			_subtitle.color = CustomColorHelper.DISABLE_GREY;
			_maxLevelValue.text = StringFormatHelper.GetFractionFormat(string.Empty, _playerModel.playerLevel.ToString());
			_maxLevelValue.color = CustomColorHelper.DISABLE_GREY;
			Price price = new Price(ItemTypeEnum.SOFT_CURRENCY, 0);
			_currency.SetCurrencyTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemModel.itemIdToItemConfig[price.itemId].iconPath) as Sprite, _playerModel.GetItemQuantity(ItemIdHelper.SOFT_CURRENCY_ID));
			// RefreshNetworkValues later resets the error and stats visibility from canTrain, so
			// these settings hold only until the reply arrives.
			if (_currentProgression.soldierLevel == _playerModel.playerLevel)
			{
				_newLevelText.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LEVEL_MAX_REACHED").ToUpper();
				_errorMessage.gameObject.SetActive(true);
				_errorMessage.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "PLAYER_LEVEL_TOO_LOW").ToUpper();
				_statsChange.gameObject.SetActive(false);
			}
			else
			{
				_newLevelText.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "NEW_SOLDIER_LEVEL").ToUpper();
				_errorMessage.gameObject.SetActive(false);
				_statsChange.gameObject.SetActive(true);
			}
			CallForNetworkValue();
		}

		private void CallForNetworkValue()
		{
			// Unbinding first keeps a single callback even if the popup refreshes again before a
			// reply.
			if (_playerModel.trainingInfoUpdated.HasCallback(TrainingMaterialsRefreshed))
			{
				_playerModel.trainingInfoUpdated.Unbind(TrainingMaterialsRefreshed);
			}
			_playerModel.trainingInfoUpdated.Bind(TrainingMaterialsRefreshed);
			base.Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.TRAINING_INFO, _playerModel.selectedSoldierId));
		}

		private void TrainingMaterialsRefreshed(uint soldierId)
		{
			// Unbinds itself so it runs once per request, and reads the solution by
			// _currentProgression.soldierId rather than the argument.
			_playerModel.trainingInfoUpdated.Unbind(TrainingMaterialsRefreshed);
			_maxLevel = _playerModel.soldierIdToTrainingSolution[_currentProgression.soldierId].stopLevel;
			// Walks down from _maxLevel and stops at the first affordable level. With current 5,
			// stop 8 and only level 6 affordable, it tries 8 and 7 and ends on 6. If none is
			// affordable, it ends on current + 1. If _maxLevel is not above the current level,
			// _newLevel keeps the player level.
			for (int i = _maxLevel; i > _currentProgression.soldierLevel; i--)
			{
				_newLevel = i;
				if (_playerModel.CanAfford(ItemIdHelper.SOFT_CURRENCY_ID, _playerModel.soldierIdToTrainingSolution[_currentProgression.soldierId].GetTrainingExpenseAtLevel(i).softCurrencyCost))
				{
					break;
				}
			}
			RefreshNetworkValues();
			_root.SetActive(true);
		}

		public void RefreshNetworkValues()
		{
			_newLevel = Math.Min(_newLevel, _maxLevel);
			_simulatedProgression.soldierLevel = _newLevel;
			_simulatedProgression.UpdateStat(_simulatedStat, _soldierConfig);
			_statsChange.PopulateStatsChange(_currentProgression, _simulatedProgression, _currentStat, _simulatedStat);
			_newLevelValue.text = _simulatedProgression.soldierLevel.ToString();
			Price price = new Price(ItemTypeEnum.SOFT_CURRENCY, 0);
			TrainingExpense trainingExpense = new TrainingExpense();
			bool canTrain = false;
			// If stopLevel is below startLevel, the expense stays a new TrainingExpense, the price
			// stays 0 and canTrain stays false.
			if (_playerModel.soldierIdToTrainingSolution[_currentProgression.soldierId].stopLevel >= _playerModel.soldierIdToTrainingSolution[_currentProgression.soldierId].startLevel)
			{
				trainingExpense = _playerModel.soldierIdToTrainingSolution[_soldierConfig.id].GetTrainingExpenseAtLevel(_newLevel);
				canTrain = true;
				price.amount = trainingExpense.softCurrencyCost;
			}
			ItemConfig itemConfig = null;
			// Widget i pairs with TRAINING_MATERIAL_IDS[i] and materialQuantities[i], so both need
			// at least as many entries as the list. canTrain stays true only if each needed
			// quantity is owned.
			for (int i = 0; i < _consumedTrainingMats.Count; i++)
			{
				itemConfig = _itemModel.itemIdToItemConfig[ItemIdHelper.TRAINING_MATERIAL_IDS[i]];
				_consumedTrainingMats[i].SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, itemConfig.iconPath) as Sprite, StringFormatHelper.GetFractionFormat(trainingExpense.materialQuantities[i].ToString(), _playerModel.GetItemQuantity(itemConfig.id).ToString()), itemConfig.id, false);
				if (trainingExpense.materialQuantities[i] == 0)
				{
					_consumedTrainingMats[i].SetDisable();
				}
				else
				{
					_consumedTrainingMats[i].SetEnable();
				}
				canTrain &= trainingExpense.materialQuantities[i] <= _playerModel.GetItemQuantity(itemConfig.id);
			}
			if (!canTrain)
			{
				StringBuilder stringBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "NOT_ENOUGH_ITEM"));
				stringBuilder = stringBuilder.Replace("{:ItemName}", _langService.GetText(_langService.LoadFileFromName("Item/Info"), "ITEM_TYPE_DEFINE_NAME_22006"));
				_consumedTrainingMatsText.text = stringBuilder.ToString().ToUpper();
				_consumedTrainingMatsText.color = CustomColorHelper.ALERT_RED;
				_errorMessage.gameObject.SetActive(true);
				_errorMessage.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FIND_MORE_TRAINING_MATS").ToUpper();
				_statsChange.gameObject.SetActive(false);
			}
			else
			{
				_consumedTrainingMatsText.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "TRAINING_MATERIALS_CONSUMED").ToUpper();
				_consumedTrainingMatsText.color = CustomColorHelper.PUR_WHITE;
				_errorMessage.gameObject.SetActive(false);
				_statsChange.gameObject.SetActive(true);
			}
			_confirmButton.RefreshCurrency(price);
			if (canTrain)
			{
				// State 3 needs both enough materials and enough soft currency; materials alone
				// give state 2, and missing materials give state 1.
				_confirmButton.ChangeState(_playerModel.CanAfford(ItemIdHelper.SOFT_CURRENCY_ID, price.amount) ? 3 : 2);
			}
			else
			{
				_confirmButton.ChangeState(1);
			}
			// + stays active below _maxLevel, and - only above current level + 1, so - cannot
			// lower the target past the next level.
			_moreButton.ChangeState((_newLevel < _maxLevel) ? 0 : 2);
			_lessButton.ChangeState((_newLevel > _currentProgression.soldierLevel + 1) ? 0 : 2);
		}
	}
}
