/*
 * Builds an on/off toggle from two copies of one button prefab and reports the user's choice
 * through a bool signal. InitOnOff must run first, because it creates both buttons and gives each
 * state its colours and click handlers for the chosen feedback style. Every later refresh goes
 * through RefreshButtonStates, which sets both buttons' states from two shared values: the _isOn
 * flag and _onOffStatus. Clicking a button in its NORMAL state updates the flag, repaints both
 * buttons and raises onButtonClicked with true for on or false for off.
 */
using Signal;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
  public class OnOffWidget : MonoBehaviour
  {
    /// <summary>
    /// FREE lets the user switch sides. LOCK_ON forces the widget on and moves the off button into
    /// its LOCK state.
    /// </summary>
    public enum OnOffStatusEnum
    {
        FREE = 0,
        LOCK_ON = 1,
    }

    public enum OffButtonFeedback
    {
        STANDARD_FEEDBACK = 0,
        NEGATIVE_FEEDBACK = 1,
    }
    
  //--------------------------------ATTRIBUTES--------------------------------//

    [SerializeField] private SF_OnOffButton _onOffButtonPrefab;
    [SerializeField] private RectTransform _onButtonParent;
    [SerializeField] private RectTransform _offButtonParent;

    private SF_OnOffButton _onButton;
    private SF_OnOffButton _offButton;

    /// <summary>
    /// Starts as FREE, the enum's zero value.
    /// </summary>
    private OnOffStatusEnum _onOffStatus;

    /// <summary>
    /// Starts as true, but InitOnOff never applies it, so the buttons only show it after
    /// RefreshOnOffWidget or RefreshOnOffStatus runs.
    /// </summary>
    private bool _isOn = true;

    /// <summary>
    /// Raised with the new on value after a user click, once the widget has already repainted.
    /// </summary>
    private Signal<bool> _onButtonClicked = new Signal<bool>();

    public Signal<bool> onButtonClicked
    {
        get
        {
            return _onButtonClicked;
        }
    }

  //--------------------------------PUBLIC METHODS--------------------------------//
  
    public void InitOnOff(OffButtonFeedback offButtonFeedback = OffButtonFeedback.STANDARD_FEEDBACK)
    {
        // Requires an Image on this GameObject, which serves as the widget's backdrop.
        Image brd = GetComponent<Image>();
        brd.color = CustomColorHelper.TILE_NORMAL;
        
        CreateButton(ref _onButton, _onButtonParent);
        _onButton.InitButton();
        
        // The two styles differ only in colours: in NEGATIVE style the on button's NORMAL state
        // uses clear blue instead of grey. In both styles only the NORMAL state is given a click
        // handler.
        if(offButtonFeedback == OffButtonFeedback.STANDARD_FEEDBACK)
        {
            _onButton.SetState((int)SF_OnOffButton.BUTTONSTATES.NORMAL, CustomColorHelper.TRANSPARENT, CustomColorHelper.DISABLE_GREY, OnButtonNormalStateHandler);
            _onButton.SetState((int)SF_OnOffButton.BUTTONSTATES.LOCK_ON, CustomColorHelper.CLEAR_BLUE, CustomColorHelper.PUR_BLACK);
        }
        else if(offButtonFeedback == OffButtonFeedback.NEGATIVE_FEEDBACK)
        {
            _onButton.SetState((int)SF_OnOffButton.BUTTONSTATES.NORMAL, CustomColorHelper.TRANSPARENT, CustomColorHelper.CLEAR_BLUE, OnButtonNormalStateHandler);
            _onButton.SetState((int)SF_OnOffButton.BUTTONSTATES.LOCK_ON, CustomColorHelper.CLEAR_BLUE, CustomColorHelper.PUR_BLACK);
        }
        
        
        // The off button has a third state, LOCK, which is used only while the status is LOCK_ON.
        // In NEGATIVE style its NORMAL and LOCK_ON states are red.
        CreateButton(ref _offButton, _offButtonParent);
        _offButton.InitButton();
         
        if(offButtonFeedback == OffButtonFeedback.STANDARD_FEEDBACK)
        {
           _offButton.SetState((int)SF_OnOffButton.BUTTONSTATES.NORMAL, CustomColorHelper.TRANSPARENT, CustomColorHelper.DISABLE_GREY, OffButtonNormalStateHandler);
           _offButton.SetState((int)SF_OnOffButton.BUTTONSTATES.LOCK_ON, CustomColorHelper.DISABLE_GREY, CustomColorHelper.PUR_BLACK);
           _offButton.SetState((int)SF_OnOffButton.BUTTONSTATES.LOCK, CustomColorHelper.TRANSPARENT, CustomColorHelper.DISABLE_GREY, OffButtonLockStateHandler); 
        }
        else if(offButtonFeedback == OffButtonFeedback.NEGATIVE_FEEDBACK)
        {
          _offButton.SetState((int)SF_OnOffButton.BUTTONSTATES.NORMAL, CustomColorHelper.TRANSPARENT, CustomColorHelper.ALERT_RED, OffButtonNormalStateHandler);
           _offButton.SetState((int)SF_OnOffButton.BUTTONSTATES.LOCK_ON, CustomColorHelper.PUR_RED, CustomColorHelper.PUR_BLACK);
           _offButton.SetState((int)SF_OnOffButton.BUTTONSTATES.LOCK, CustomColorHelper.TRANSPARENT, CustomColorHelper.DISABLE_GREY, OffButtonLockStateHandler); 
        }
        
           
    }

    /// <summary>
    /// Must come after InitOnOff, because both button fields are null until then.
    /// </summary>
    public void SetTitles(string onTitle, string offTitle)
    {
      _onButton.SetTitle(onTitle);
      _offButton.SetTitle(offTitle);
    }

    /// <summary>
    /// The field is passed by ref so the caller's field receives the new instance. Horizontal
    /// offsets are set to 0 and vertical offsets to plus or minus half the current height. For
    /// example, a height of 80 gives offsetMin (0,-40) and offsetMax (0,40).
    /// </summary>
    private void CreateButton(ref SF_OnOffButton newButton, Transform parent)
    {
        newButton = Instantiate(_onOffButtonPrefab).GetComponent<SF_OnOffButton>();
        RectTransform rectTransform = newButton.transform as RectTransform;
        
        newButton.transform.SetParent(parent);

        rectTransform.localPosition = Vector2.zero;
        //Setting off button size to square
        float halfSize = (rectTransform.rect.height * 0.5f);
        rectTransform.offsetMin = new Vector2(0, -halfSize);
        rectTransform.offsetMax = new Vector2(0, halfSize);
        rectTransform.localScale = Vector2.one;
    }
    
    /// <summary>
    /// Repaints without raising onButtonClicked, so outside code can sync the widget without a
    /// click echo.
    /// </summary>
    public void RefreshOnOffWidget(bool isOn)
    {
        _isOn = isOn;
        RefreshButtonStates();
    }

    /// <summary>
    /// Does nothing if the status is unchanged. Entering LOCK_ON forces _isOn to true, and going
    /// back to FREE leaves it true.
    /// </summary>
    public void RefreshOnOffStatus(OnOffStatusEnum status)
    {
        if(_onOffStatus != status)
        {
            _onOffStatus = status;
            if(_onOffStatus == OnOffStatusEnum.LOCK_ON)
            {
                _isOn = true;
            }
            RefreshButtonStates();
        }
    }
        
  //--------------------------------PRIVATE METHODS--------------------------------//
  
    private void RefreshButtonStates()
    {
        // State table: LOCK_ON gives on=LOCK_ON and off=LOCK. FREE and on gives on=LOCK_ON and
        // off=NORMAL. FREE and off gives on=NORMAL and off=LOCK_ON. The chosen side shows LOCK_ON,
        // and the other side stays clickable in NORMAL.
        if (_isOn || _onOffStatus == OnOffStatusEnum.LOCK_ON)
        {
            _onButton.ChangeState((int)SF_OnOffButton.BUTTONSTATES.LOCK_ON);
        }
        else
        {
            _onButton.ChangeState((int)SF_OnOffButton.BUTTONSTATES.NORMAL);
        }

        if (_onOffStatus == OnOffStatusEnum.LOCK_ON)
        {
            _offButton.ChangeState((int)SF_OnOffButton.BUTTONSTATES.LOCK);
        }
        else if (!_isOn)
        {
            _offButton.ChangeState((int)SF_OnOffButton.BUTTONSTATES.LOCK_ON);
        }
        else
        {
            _offButton.ChangeState((int)SF_OnOffButton.BUTTONSTATES.NORMAL);
        }
    }

    /// <summary>
    /// The state argument is ignored. Repainting happens before the signal, so listeners see the
    /// updated widget.
    /// </summary>
    private void OnButtonNormalStateHandler(int state)
    {
        RefreshOnOffWidget(true);
        _onButtonClicked.Execute(true);
    }
    
    private void OffButtonNormalStateHandler(int state)
    {
        RefreshOnOffWidget(false);
        _onButtonClicked.Execute(false);
    }
    
    /// <summary>
    /// Only logs a message; the toggle stays unchanged.
    /// </summary>
    private void OffButtonLockStateHandler(int state)
    {
      Debug.Log("Finish this chapter in normal mode to unlock the hard missions");
    }
  }
}
