/*
 * Hub tile that is always locked and shown as coming soon. It uses the default unlockable type,
 * greys the title, label and arrow with one grey, and its click handler does nothing. The title
 * field is never written here.
 */
using CyneTor.Enum;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View {
  public class GachaHUBEntityView : AbstractHUBEntityView {
    [Space]
    [SerializeField]
    Text _gachaTitle;

    protected override UnlockableTypeEnum   unlockableType      => default(UnlockableTypeEnum);
    protected override Color                disabledTitleColor  => new Color(0.39215687f, 0.39215687f, 0.39215687f);
    protected override Color                disabledLabelColor  => new Color(0.39215687f, 0.39215687f, 0.39215687f);
    protected override Color                disabledArrowColor  => new Color(0.39215687f, 0.39215687f, 0.39215687f);

    protected override bool IsUnlocked() {
      return false;
    }

    protected override bool IsComingSoon() {
      return true;
    }

    public override void Initialize() {
      base.Initialize();
    }

    protected override void OnButtonClicked(int a) {
    }
  }
}
