/*
 * Displays one store item: a background, a title, a special text and one of four sub-tile kinds,
 * plus either a currency amount or a price button. Init must run first, since it creates the price
 * button that SetTileFull and SetTileButton use and wires both buttons to ClickOnTile. SetCommon
 * records the IDs that ClickOnTile reports through onTileClicked. Each sub-tile kind is created on
 * first request and then kept, so later switches only toggle which one is active.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CyneTor.Widget {
  using UI = UnityEngine.UI;
  using Type = CyneTor.Type;
  using Tool = CyneTor.Tool;
  using View = CyneTor.View;

  public class StoreTileWidget : MonoBehaviour {
    // Price button states
    private const int PRICE_STATE_LOCKED = 1;
    /// <summary>
    /// These are the state IDs passed to the price button. Init gives callbacks to the enabled and
    /// selected states, and SetTileButton switches between enabled and locked.
    /// </summary>
    private const int PRICE_STATE_SELECTED = 2;
    private const int PRICE_STATE_ENABLED = 3;

    [Header("Common")]
    [SerializeField]
    private UI.Image _backgroundImage = null;
    [SerializeField]
    private Tool.CustomText _title = null;
    [SerializeField]
    private Tool.CustomText _specialText = null;
    [SerializeField]
    private Type.SF_BasicButton _tileButton = null;
    [SerializeField]
    private Type.SF_BasicPriceButton _priceButtonPrefab = null;
    [SerializeField]
    private RectTransform _priceButtonParent = null;
    [SerializeField]
    private CurrencyWidget _currencyWidget = null;

    [Header("SubTiles")]
    [SerializeField]
    private RectTransform _subTileParent = null;

    [SerializeField]
    private StoreSubTileBundleWidget            _bundleTilePrefab = null;
    [SerializeField]
    private StoreSubTileCurrenciesWidget        _currenciesTilePrefab = null;
    [SerializeField]
    private StoreSubTileEnergiesWidget          _energiesTilePrefab = null;
    [SerializeField]
    private StoreSubTileBonusesWidget           _bonusesTilePrefab = null;

    private uint _currentStoreID = 0;
    private int _currentItemIndex = 0;
    private Type.SF_BasicPriceButton _priceButton = null;

    // Current used subtype
    private GameObject _currentSubTile = null;

    /// <summary>
    /// One cached instance per sub-tile kind, null until that kind is first shown.
    /// </summary>
    private AbstractStoreSubTileWidget _bundleSubTile = null;
    private AbstractStoreSubTileWidget _currenciesSubTile = null;
    private AbstractStoreSubTileWidget _energiesSubTile = null;
    private AbstractStoreSubTileWidget _bonusesSubTile = null;

    private Signal.Signal<uint, int> _onTileClicked = new Signal.Signal<uint, int>();
    public Signal.Signal<uint, int> onTileClicked {
      get { return _onTileClicked; }
    }

    public void Init() {
      // Calling Init a second time would create a second price button and add a second tile click
      // listener.
      this._priceButton = Instantiate(this._priceButtonPrefab).GetComponent<Type.SF_BasicPriceButton>();
      this._priceButton.transform.SetParent(this._priceButtonParent);
      // The scale is reset after reparenting, and the zeroed offsets that follow make the rect
      // fill its anchor area inside the parent.
      this._priceButton.transform.localScale = Vector3.one;
      (this._priceButton.transform as RectTransform).offsetMin = Vector3.zero;
      (this._priceButton.transform as RectTransform).offsetMax = Vector3.zero;
      this._priceButton.InitButton();
      // Only the enabled state gets a click callback; the selected state is given none.
      this._priceButton.SetState(PRICE_STATE_ENABLED, ClickOnTile);
      this._priceButton.SetState(PRICE_STATE_SELECTED, null);

      this._tileButton.onClick.AddListener(ClickOnTile);
    }

    public void SetTileFull(bool isUnlocked, int amount, Sprite currencyIcon) {
      if(isUnlocked) {
        // A zero duration applies the alpha at once. Locked tiles are dimmed to the configured
        // locked level and cannot be clicked.
        this._backgroundImage.CrossFadeAlpha(1.0f, 0.0f, true);
      } else {
        this._backgroundImage.CrossFadeAlpha(Type.GameplayConfig.ALPHA_LEVEL_LOCKED, 0.0f, true);
      }

      this._tileButton.interactable = isUnlocked;

      // In this mode the amount is shown and the price button is hidden; SetTileButton does the
      // reverse.
      this._currencyWidget.gameObject.SetActive(true);
      this._currencyWidget.SetCurrencyTile(currencyIcon, amount);
      this._priceButton.gameObject.SetActive(false);
    }

    public void SetTileButton(bool isUnlocked, Type.Price price) {
      this._priceButton.gameObject.SetActive(true);
      if(isUnlocked) {
        this._priceButton.ChangeState(PRICE_STATE_ENABLED);
      } else {
        this._priceButton.ChangeState(PRICE_STATE_LOCKED);
      }
      this._priceButton.RefreshCurrency(price);
      // Clicks here come only through the price button, and Init sets no callback for its locked
      // state.
      this._tileButton.interactable = false;
      this._currencyWidget.gameObject.SetActive(false);
      // Undoes any dimming left by SetTileFull on a reused tile.
      this._backgroundImage.CrossFadeAlpha(1.0f, 0.0f, true);
    }

    public void SetCommon(uint storeID, int itemIndex, Sprite background, string title, string special) {
      this._currentStoreID = storeID;
      this._currentItemIndex = itemIndex;
      this._backgroundImage.sprite = background;
      this._title.text = title;
      this._specialText.text = special;
    }

    public void SetBundleTile(string timer) {
      // Makes sure the bundle sub-tile exists and is active. The cast below relies on its
      // AbstractStoreSubTileWidget component being a StoreSubTileBundleWidget.
      SwitchSubTile(View.StoreView.StoreTab.BUNDLE_TAB);
      ((StoreSubTileBundleWidget)this._bundleSubTile).SetBundleTile(timer);
    }

    public void SwitchSubTile(View.StoreView.StoreTab type) {
      // The previous sub-tile is hidden first, so a tab value not listed below leaves no sub-tile
      // shown.
      if(this._currentSubTile != null) {
        this._currentSubTile.SetActive(false);
      }
      switch(type) {
        case View.StoreView.StoreTab.BUNDLE_TAB:
          DisplaySubTile(ref this._bundleSubTile, this._bundleTilePrefab);
          break;
        case View.StoreView.StoreTab.ENERGY_TAB:
          DisplaySubTile(ref this._energiesSubTile, this._energiesTilePrefab);
          break;
        case View.StoreView.StoreTab.CURRENCY_TAB:
          DisplaySubTile(ref this._currenciesSubTile, this._currenciesTilePrefab);
          break;
        case View.StoreView.StoreTab.BONUS_TAB:
          DisplaySubTile(ref this._bonusesSubTile, this._bonusesTilePrefab);
          break;
      }
    }

    private void DisplaySubTile(ref AbstractStoreSubTileWidget subTile, AbstractStoreSubTileWidget prefab) {
      if(subTile == null) {
        // The ref parameter stores the new instance in the caller's cache field, so each kind is
        // instantiated only once.
        subTile = Instantiate(prefab).GetComponent<AbstractStoreSubTileWidget>();
        subTile.transform.SetParent(this._subTileParent);
        subTile.transform.localScale = Vector3.one;
        (subTile.transform as RectTransform).offsetMin = Vector2.zero;
        (subTile.transform as RectTransform).offsetMax = Vector2.zero;
      } else {
        subTile.gameObject.SetActive(true);
      }
      this._currentSubTile = subTile.gameObject;
    }

    private void ClickOnTile(int buttonIndex) {
      // The button index is ignored; listeners receive the IDs set by SetCommon.
      this._onTileClicked.Execute(this._currentStoreID, this._currentItemIndex);
    }
  }
}
