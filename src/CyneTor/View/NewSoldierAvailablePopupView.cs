/*
 * Announces a soldier that can be unlocked, showing names, portrait, faction icon, starting rank
 * and token progress toward the next rank. RefreshAll loads all of this for one soldier id and
 * caches its config, which the activate and close handlers read. Activating selects the soldier
 * and, depending on affordability, unlocks it and changes the application state. Closing marks the
 * announcement read and either shows the next unlockable soldier in the same popup or ends the
 * sequence.
 */
using ZalroZa;
using Valmetec.Event;
using ValmetecHistory.Event;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
    public class NewSoldierAvailablePopupView : Valmetec.View.AbstractView
    {
        [SerializeField]
        private CustomText _firstName;
        [SerializeField]
        private CustomText _lastName;
        [SerializeField]
        private CustomText _tokenAmount;
        [SerializeField]
        private SF_BasicButton _closeButton;
        [SerializeField]
        private SF_StandardButton _activateButton;
        [SerializeField]
        private Image _soldierPortrait;
        [SerializeField]
        private Image _soldierFaction;
        [SerializeField]
        private Image _token;
        [SerializeField]
        private Image _tokenBarFiller;
        [SerializeField]
        private SoldierRankWidget _rankWidget;
        [SerializeField]
        private NewSoldierAvailablePopup _popup;

        private LoadAssetService _loadAssetService;
        private CheckSoldierUpgradeService _checkSoldierUpgradeService;
        private LangService _langService;
        private PlayerModel _playerModel;
        private ItemsModel _itemModel;
        private SoldiersModel _soldierModel;
        /// <summary>
        /// Soldier shown by the last RefreshAll; both button handlers act on it.
        /// </summary>
        private SoldierConfig _soldierConfig;

        public override void Initialize()
        {
            _loadAssetService = RenleTia.AbstractContextAccessor.GetService<LoadAssetService>(this);
            _checkSoldierUpgradeService = RenleTia.AbstractContextAccessor.GetService<CheckSoldierUpgradeService>(this);
            _langService = RenleTia.AbstractContextAccessor.GetService<LangService>(this);

            _playerModel = WaitModel<PlayerModel>();
            _itemModel = WaitModel<ItemsModel>();
            _soldierModel = WaitModel<SoldiersModel>();
            WaitModel<LangModel>();
        }

        public override void InitializationComplete()
        {
            _popup.onRefresh.Bind(RefreshAll);

            _activateButton.InitButton();
            _activateButton.SetState(9, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ACTIVATE").ToUpper(), OnActivate);
            _activateButton.ChangeState(9);
            _closeButton.onClick.AddListener(OnCloseButtonClick);
        }

        private void OnActivate(int a)
        {
            _popup.DispatchActivateEvent(Dispatcher);

            // The price is the tier's currency entry at the tier's starting rank, in soft
            // currency: a tier with startRank 1 uses currency[1].
            Price price = new Price(ItemIdHelper.SOFT_CURRENCY_ID, _soldierModel.tierIdToTierConfig[_soldierConfig.tierId].currency[_soldierModel.tierIdToTierConfig[_soldierConfig.tierId].startRank]);

            // Selection is dispatched before the affordability check, so the soldier is selected
            // whether or not it can be unlocked.
            Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, _soldierConfig.id));
            // If the price is affordable, the soldier is unlocked and the state changes to 4;
            // otherwise the state changes to 5. The popup closes in both cases.
            if (_playerModel.CanAfford(price.itemId, price.amount))
            {
                Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.UNLOCK_SOLDIER, _soldierConfig.id));
                Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 4));
            }
            else
            {
                Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 5));
            }

            _popup.currentSequence.PopView();
            _popup.currentSequence.StopSequence();
        }

        private void OnCloseButtonClick(int a)
        {
            // The current soldier is marked read before the next unlockable id is queried.
            Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.MARK_POPUP_AS_READ, _soldierConfig.id));

            // A nonzero id means another soldier is unlockable, so the popup stays open and is
            // refilled with that soldier; zero ends the sequence. The close event is dispatched in
            // both cases.
            if (_checkSoldierUpgradeService.GetFirstUnlockableSoldierId() != 0)
            {
                RefreshAll(_checkSoldierUpgradeService.GetFirstUnlockableSoldierId());
            }
            else
            {
                _popup.currentSequence.PopView();
                _popup.currentSequence.StopSequence();
            }

            _popup.DispatchCloseEvent(Dispatcher);
        }

        public void RefreshAll(uint soldierId)
        {
            _soldierConfig = _soldierModel.GetSoldierConfigById(soldierId);
            ItemConfig tokenConfig = _itemModel.itemIdToItemConfig[_itemModel.soldierIdToTokenId[_soldierConfig.id]];
            // Cost is the token count needed for the soldier's next rank, read from its stored
            // progression.
            int cost = _soldierModel.GetNextRankTokenCost(_playerModel.soldierIdToSoldierProgression[soldierId]);
            int quantity = _playerModel.GetItemQuantity(tokenConfig.id);

            _tokenAmount.text = StringFormatHelper.GetFractionFormat(quantity.ToString(), cost.ToString());

            _firstName.text = _soldierConfig.secondName.ToUpper();
            _lastName.text = _soldierConfig.firstName.ToUpper();
            _soldierPortrait.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldierConfig.portraitLarge, AssetType.SPRITE) as Sprite;
            _soldierFaction.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldierModel.GetSoldierFaction(_soldierConfig.id).icon, AssetType.SPRITE) as Sprite;
            _token.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, tokenConfig.iconPath, AssetType.SPRITE) as Sprite;
            // Float division fills the bar by the share of tokens owned: 30 of 50 tokens gives
            // 0.6.
            _tokenBarFiller.fillAmount = (float)quantity / cost;
            // The rank shown is the tier's starting rank.
            _rankWidget.SetRank(true, _soldierModel.tierIdToTierConfig[_soldierConfig.tierId].startRank);
        }
    }
}
