/*
 * Keeps one child switch button selected at a time. InitSwitchs must run first: it gathers the
 * SF_IndiceButton children, gives each one its index and selects the initial one. SetSwitch then
 * hooks a button's click to Switch and gives its enabled state the caller's callback.
 */
using UnityEngine;

namespace CyneTor.Widget {
  using Type = CyneTor.Type;

  public class SwitchPanelWidget : MonoBehaviour {
    [SerializeField]
    private int _initialActiveSwitchIndex = 0;

    private Type.SF_IndiceButton[] _switchButtons = null;
    private int _currentSwitchActivated = 0;

    public void InitSwitchs() {
      _switchButtons = GetComponentsInChildren<Type.SF_IndiceButton>();

      for(int i = 0; i < _switchButtons.Length; i++) {
        this._switchButtons[i].InitButton();
        this._switchButtons[i].SetIndice(i);
      }

      this.Switch(_initialActiveSwitchIndex);
    }

    public void SetSwitch(int switchNumber, System.Action<int> callback) {
      _switchButtons[switchNumber].onClick.AddListener(Switch);
      this._switchButtons[switchNumber].SetState(Type.IDs.BUTTON.ID_ENABLE, callback);
      this._switchButtons[switchNumber].SetState(Type.IDs.BUTTON.ID_SELECTED, null);
    }
    
    public void SetSwitch(int switchNumber, Sprite icon, System.Action<int> callback) {
      _switchButtons[switchNumber].onClick.AddListener(Switch);
      this._switchButtons[switchNumber].SetState(Type.IDs.BUTTON.ID_ENABLE, icon, callback);
      this._switchButtons[switchNumber].SetState(Type.IDs.BUTTON.ID_SELECTED, icon, null);
    }

    public void Switch(int newSwitch) {
      // The previous button returns to enabled before the new one is selected. With
      // _currentSwitchActivated at 0 and newSwitch at 2, button 0 becomes enabled and button 2
      // becomes selected.
      this._switchButtons[_currentSwitchActivated].ChangeState(Type.IDs.BUTTON.ID_ENABLE);

      _currentSwitchActivated = newSwitch;

      this._switchButtons[_currentSwitchActivated].ChangeState(Type.IDs.BUTTON.ID_SELECTED);
    }
  }
}
