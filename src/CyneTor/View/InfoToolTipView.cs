/*
 * Pairs a button with an item-id widget on the same object. A true press argument requests a
 * tooltip for the widget's item, anchored at this object's RectTransform, and false hides it.
 * Initialize fetches the service and both components, which RequireComponent places there.
 * InitializationComplete subscribes the press listener.
 */
using Jalratix;
using ZalroZa;
using RenleTia;
using Valmetec.View;
using ValmetecLang.Service;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.View {
  [RequireComponent(typeof(AbstractButton), typeof(IItemId))]
  public class InfoToolTipView : AbstractView {
    InfoToolTipService _infoToolTypeService;
    AbstractButton _button;
    IItemId _widget;

    public override void Initialize() {
      _infoToolTypeService = GetService<InfoToolTipService>();
      _button = GetComponent<AbstractButton>();
      _widget = GetComponent<IItemId>();
    }

    public override void InitializationComplete() {
      _button.onPress.AddListener(OnPressHandler);
    }

    public void OnPressHandler(bool isActive) {
      if(isActive) {
        _infoToolTypeService.RequestDisplayInfoToolTip(transform as RectTransform, _widget.GetItemId());
      }
      else {
        _infoToolTypeService.HideInfoToolTip();
      }
    }
  }
}
