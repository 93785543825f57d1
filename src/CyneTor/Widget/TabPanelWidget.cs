/*
 * Manages tabs that each pair a button with a content canvas, so that one tab is selected and only
 * its content is shown. InitTabs must run first: it sets up every button, hides all content and
 * opens the initial tab. SetTab makes a click on an enabled tab call SwitchTab, and onTabSwitched
 * tells listeners which tab opened.
 */
using UnityEngine;

namespace CyneTor.Widget {
  using Type = CyneTor.Type;

  public class TabPanelWidget : MonoBehaviour {
    // Internal struct which defines a set of a button and a content
    [System.Serializable]
    public struct Tab {
      public Type.SF_TabTextButton button;
      public Canvas content;
    }

    [SerializeField]
    private int _initialActiveTabIndex = 0;
    [SerializeField]
    private Tab[] _tabs = null;

    private int _currentTabOpen = 0;

    protected Signal.Signal<int> _onTabSwitched = new Signal.Signal<int>();

    public Signal.Signal<int> onTabSwitched {
      get { return _onTabSwitched; }
    }
    
    public void InitTabs() {
      for(int i = 0; i < _tabs.Length; i++) {
        this._tabs[i].button.InitButton();
        this._tabs[i].button.SetIndice(i);

        DisplayTab(i, false);
      }

      // This first closes tab 0, the default _currentTabOpen, and then opens the initial tab.
      SwitchTab(_initialActiveTabIndex);
    }

    public void SetTab(int tabNumber, System.Action<int> lockCallback = null) {
      this._tabs[tabNumber].button.SetState(Type.IDs.BUTTON.ID_ENABLE, SwitchTab);
      this._tabs[tabNumber].button.SetState(Type.IDs.BUTTON.ID_SELECTED, null);
      // The disabled state gets lockCallback, which may be null.
      this._tabs[tabNumber].button.SetState(Type.IDs.BUTTON.ID_DISABLE, lockCallback);
    }

    public void SwitchTab(int newTab) {
      this._tabs[_currentTabOpen].button.ChangeState(Type.IDs.BUTTON.ID_ENABLE);
      DisplayTab(_currentTabOpen, false);

      _currentTabOpen = newTab;
      // The signal fires after the index changes but before the new tab's button is selected and
      // its content shown.
      TabSwitchHandler(_currentTabOpen);

      this._tabs[_currentTabOpen].button.ChangeState(Type.IDs.BUTTON.ID_SELECTED);
      DisplayTab(_currentTabOpen, true);
    }

    public void LockTab(int tabIndex, bool isLocked = true) {
      if(isLocked) {
        this._tabs[tabIndex].button.ChangeState(Type.IDs.BUTTON.ID_DISABLE);
      } else {
        this._tabs[tabIndex].button.ChangeState(Type.IDs.BUTTON.ID_ENABLE);
      }
    }

    private void DisplayTab(int tabIndex, bool isDisplayed) {
      // Tabs without content are allowed here, but GetTabContent has no such check.
      if(this._tabs[tabIndex].content != null) {
        this._tabs[tabIndex].content.gameObject.SetActive(isDisplayed);
      }
    }

    private void TabSwitchHandler(int tabOpen) {
      if(_onTabSwitched != null) {
        _onTabSwitched.Execute(tabOpen);
      }
    }

    public Transform GetTabContent(int tabNum) {
      return this._tabs[tabNum].content.transform;
    }

    public Transform GetCurrentTabContent() {
      return GetTabContent(this._currentTabOpen);
    }

    public Type.SF_TabTextButton GetTabButton(int tabNum) {
      return this._tabs[tabNum].button;
    }

    public int GetCurrentTabIndex() {
      return this._currentTabOpen;
    }
  }
}
