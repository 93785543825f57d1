/*
 * Fills a soldier sheet header. The inherited two-title SetHeader sets the title and role, then
 * the faction icon, role icon and sub-role text are set from the arguments.
 */
using UnityEngine;

namespace CyneTor.Widget {
  using UI = UnityEngine.UI;
  using Tool = CyneTor.Tool;

  public class SoldierSheetHeaderWidget : DoubleTitleHeaderWidget {
    [SerializeField]
    protected UI.Image _factionImage = null;
    [SerializeField]
    protected UI.Image _roleImage = null;
    [SerializeField]
    protected Tool.CustomText _subRole = null;

    public void SetHeader(string title, string role, string subrole, Sprite faction, Sprite roleSprite) {
      SetHeader(title, role);
      this._factionImage.sprite = faction;
      this._roleImage.sprite = roleSprite;
      this._subRole.text = subrole;
    }
  }
}
