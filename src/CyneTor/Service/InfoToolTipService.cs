/*
 * Shows a tooltip with an item's name, description and owned quantity next to a UI element once a
 * request has been held for HOLD_DURATION seconds. RequestDisplayInfoToolTip records the target
 * and item, starts one shared Timer on the first request and resets it on later ones. The timer's
 * stopped event calls DisplayInfoToolTip, and HideInfoToolTip pauses the timer and hides the
 * widget. DisplayInfoToolTip creates the widget from a Resources prefab on first use and places it
 * above the target. It flips the tooltip below when it would pass the top of the screen and slides
 * its content sideways to stay on screen.
 */
using System.Text;

using Valmetec.Service;
using Valmetec.Type;

using ValmetecLang.Service;

using CyneTor.Model;
using CyneTor.Widget;

using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Service
{
    public class InfoToolTipService : AbstractService
    {
        /// <summary>
        /// MARGIN and ARROW_HALF_SIZE are in canvas reference units and are divided by
        /// _screenScaleValue before being compared with screen pixels.
        /// </summary>
        private readonly float MARGIN = 8;
        private readonly float ARROW_HALF_SIZE = 12;
        private readonly float HOLD_DURATION = 0.08f; // seconds

        private GameObject _sourceObject;
        private InfoToolTipWidget _infoToolTipInstance;
        private ItemsModel _itemsModel;
        private PlayerModel _playerModel;
        private LangService _langService;

        private Timer _timer;
        private uint _currentItemId;
        private RectTransform _currentTargetTransform;

        /// <summary>
        /// Reference width divided by screen width. For example, a 1080 reference on a
        /// 2160-pixel-wide screen gives 0.5, so a 40-unit size divided by it yields 80 pixels.
        /// </summary>
        private float _screenScaleValue;
        private Vector3 _positionVector = new Vector3();
        private Vector3 _scaleVector = new Vector3();

        public override void Start()
        {
            updateMode = ServiceUpdateMode.NONE;

            _sourceObject = Resources.Load<GameObject>("Prefabs/UI/InfoToolTipPrefab");
            
            _itemsModel = GetModel<ItemsModel>();
            _playerModel = GetModel<PlayerModel>();
            _langService = GetService<LangService>();
        }

        /// <summary>
        /// Request to display Inforamtions Tool tip
        /// Use TIMER to check if the Pointer is already on the Item after "HOLD_DURATION"
        /// </summary>
        /// <param name="rectTransform"></param>
        /// <param name="itemId"></param>
        public void RequestDisplayInfoToolTip(RectTransform rectTransform, uint itemId)
        {
            // Item id 0 is ignored and leaves any earlier request in place.
            if (itemId == 0)
            {
                return;
            }

            _currentTargetTransform = rectTransform;
            _currentItemId = itemId;

            if (_timer == null)
            {
                _timer = new Timer(HOLD_DURATION, false);
                _timer.stopped.Bind(TimerStoppedHandler);
                _timer.Start();
            }
            else
            {
                // Later requests reuse the single timer, so the display shows whichever target and
                // item were stored last.
                _timer.Reset(true);
            }
        }

        private void TimerStoppedHandler(Timer t)
        {
            DisplayInfoToolTip();
        }

        /// <summary>
        /// Display InfoToolTip
        /// </summary>
        public void DisplayInfoToolTip()
        {
            if (_infoToolTipInstance == null)
            {
                _infoToolTipInstance = Object.Instantiate(_sourceObject).GetComponent<InfoToolTipWidget>();
                CanvasScaler canvasScaler = _infoToolTipInstance.GetComponentInChildren<CanvasScaler>();

                if (canvasScaler == null)
                {
                    _screenScaleValue = 1;
                }
                else
                {
                    _screenScaleValue = canvasScaler.referenceResolution.x / Screen.width;
                }
            }

            // takes into account the pivot of the target in the width and height calculations
            Vector3 targetPosition = new Vector3(_currentTargetTransform.position.x + ((_currentTargetTransform.sizeDelta.x / 2) - _currentTargetTransform.pivot.x * _currentTargetTransform.sizeDelta.x) / _screenScaleValue,
                _currentTargetTransform.position.y + (_currentTargetTransform.sizeDelta.y - _currentTargetTransform.pivot.y * _currentTargetTransform.sizeDelta.y) / _screenScaleValue, 0);

            // if tooltip is not inside the screen, don't display
            if (targetPosition.x - (MARGIN + ARROW_HALF_SIZE) / _screenScaleValue < 0
                || targetPosition.x + (MARGIN + ARROW_HALF_SIZE) / _screenScaleValue > Screen.width)
            {
                HideInfoToolTip();
                return;
            }

            StringBuilder stringBuilder = null;
            stringBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "INVENTORY_COUNT"));
            // The item must have entries in itemIdToQuantity and itemIdToItemConfig, because both
            // are read with indexers that throw on missing keys.
            stringBuilder.Replace("{:Quantity}", _playerModel.itemStock.itemIdToQuantity[_currentItemId].ToString());

            _infoToolTipInstance.SetInfoToolTip(_langService.GetText(_langService.LoadFileFromName("Item/Info"), _itemsModel.itemIdToItemConfig[_currentItemId].nameKey),
                _langService.GetText(_langService.LoadFileFromName("Item/Info"), _itemsModel.itemIdToItemConfig[_currentItemId].descriptionKey),
                stringBuilder.ToString());

            // Places the tooltip's centre half its own height above the target's top edge.
            _positionVector.Set(0, _infoToolTipInstance.rectTransform.sizeDelta.y / 2 / _screenScaleValue, 0);
            _infoToolTipInstance.rectTransform.position = targetPosition + _positionVector;

            // check all the screen height, if the tooltip is too high, put it under the item text 
            if (_infoToolTipInstance.rectTransform.position.y + (_infoToolTipInstance.rectTransform.sizeDelta.y / 2 + MARGIN) / _screenScaleValue > Screen.height)
            {
                _positionVector.Set(0, (-_currentTargetTransform.sizeDelta.y - _infoToolTipInstance.rectTransform.sizeDelta.y) / _screenScaleValue, 0);
                _scaleVector.Set(1, -1, 1);
                _infoToolTipInstance.rectTransform.position = _infoToolTipInstance.rectTransform.position + _positionVector;
            }
            else
            {
                _scaleVector = Vector3.one;
            }

            // revert transformation if tooltip is well placed
            _infoToolTipInstance.rectTransform.localScale = _scaleVector;
            _infoToolTipInstance.contentRectTransform.localScale = _scaleVector;

            // move the content if the tooltip is not well placed in the X axis
            if (_infoToolTipInstance.rectTransform.position.x - ((_infoToolTipInstance.rectTransform.sizeDelta.x / 2) - MARGIN) / _screenScaleValue < 0)
            {
                _positionVector.Set((_infoToolTipInstance.rectTransform.sizeDelta.x / 2 + MARGIN) / _screenScaleValue, _infoToolTipInstance.contentRectTransform.position.y, 0);
            }
            else if (_infoToolTipInstance.rectTransform.position.x + (_infoToolTipInstance.rectTransform.sizeDelta.x / 2 + MARGIN) / _screenScaleValue > Screen.width)
            {
                _positionVector.Set(Screen.width - (_infoToolTipInstance.rectTransform.sizeDelta.x / 2 + MARGIN) / _screenScaleValue, _infoToolTipInstance.contentRectTransform.position.y, 0);
            }
            else
            {
                _positionVector.Set(_infoToolTipInstance.rectTransform.position.x, _infoToolTipInstance.contentRectTransform.position.y, 0);
            }

            _infoToolTipInstance.contentRectTransform.position = _positionVector;
        }

        /// <summary>
        /// Hide InfoToolTip
        /// </summary>
        public void HideInfoToolTip()
        {
            // The timer is only paused here, and the next request resets it.
            if (_timer != null)
            {
                _timer.Pause();
            }

            if (_infoToolTipInstance != null)
            {
                _infoToolTipInstance.Hide();
            }
        }

        public override void Update()
        {
        }

        public override void Destroy()
        {
        }
    }
}
