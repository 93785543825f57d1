/*
 * Fills in one mission tile in a PVE list, showing its locked state, win or loss colours,
 * objective, warning sign and token icon. InitMissionTile must run first. It caches the background
 * Image and creates the single objective widget that SetMissionTile and
 * SetEndOfObjectivesAnimation both use. SetMissionTile lets the base class set the index and
 * names, then reads more values from args by position.
 */
using Signal;
using CyneTor.Helper;
using CyneTor.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
  public class PVEMissionTileWidget : AbstractMissionTileWidget
  {
  //--------------------------------ATTRIBUTES--------------------------------//
  
    [SerializeField] private MissionObjectiveWidget _missionObjectivePrefab;
    
    [SerializeField] private RectTransform _missionObjectiveParent;
    
    [SerializeField] private Image _lockIconImage;
    
    [SerializeField] private Image _tokenIconImage;
    
    [SerializeField] private Image _warningSign;
    private Image _background;
    
    private MissionObjectiveWidget _missionObjectiveWidget;

  //--------------------------------PUBLIC METHODS--------------------------------//
  
        public override void InitMissionTile()
        {
            _background = GetComponent<Image>();
            _lockIconImage.color = CustomColorHelper.DISABLE_GREY;
            _warningSign.color = CustomColorHelper.ALERT_RED;
            // The objective widget fills its parent, since both offsets are set to zero.
            _missionObjectiveWidget = Instantiate(_missionObjectivePrefab).GetComponent<MissionObjectiveWidget>();
            _missionObjectiveWidget.transform.SetParent(_missionObjectiveParent);
            _missionObjectiveWidget.transform.localScale = Vector3.one;
            ((RectTransform)_missionObjectiveWidget.transform).offsetMin = Vector2.zero;
            ((RectTransform)_missionObjectiveWidget.transform).offsetMax = Vector2.zero;
            _missionObjectiveWidget.Init();
        }

        public override void SetMissionTile(int index, string battleName, string arenaName, bool isUnlocked, params object[] args)
        {          
            base.SetMissionTile(index, battleName, arenaName, isUnlocked, args);
            
            // args layout: [0] boxed int mission id, [1] bool win, [2] token Sprite (may be null),
            // [3] bool hanging, and [4] a bool for SetObjective, which is read only when the
            // mission is unlocked. A wrong boxed type throws InvalidCastException.
            int missionId = (int)args[0];
            bool isWin = (bool)args[1];
            Sprite missionToken = (Sprite)args[2];
            bool isHanging = (bool)args[3];
            
            _lockIconImage.gameObject.SetActive(!isUnlocked);
            _missionObjectiveWidget.gameObject.SetActive(isUnlocked);
            _warningSign.gameObject.SetActive(isHanging);
            // _tileButton comes from the base class; a locked tile cannot be clicked.
            _tileButton.interactable = isUnlocked;
            
            Color textColor;
            
            // Colour rules: unlocked and won gives a TILE_ACTIVATE background with clear blue
            // text. Unlocked and not won gives TILE_RED with white text. Locked gives TILE_NORMAL
            // with grey text, whatever the win flag.
            if(isUnlocked)
            {                                                   
              _missionObjectiveWidget.SetObjective(missionId, (bool) args[4]);
              
              if (isWin)
              {
                  SetBackgroundcolor(CustomColorHelper.TILE_ACTIVATE);
                  textColor = CustomColorHelper.CLEAR_BLUE;
              }
              else
              {
                  SetBackgroundcolor(CustomColorHelper.TILE_RED);
                  textColor = CustomColorHelper.PUR_WHITE;
              }
            }
            else
            {
              if (isWin)
              {
                  SetBackgroundcolor(CustomColorHelper.TILE_NORMAL);
              }
              else
              {
                  SetBackgroundcolor(CustomColorHelper.TILE_NORMAL);
              }
              
              textColor = CustomColorHelper.DISABLE_GREY;
            }
            
            _missionName.color = textColor;
            _arenaName.color = textColor;
            
            // The token icon appears only when a sprite is given and the mission is not won yet.
            if (missionToken == null || isWin)
            {
                _tokenIconImage.gameObject.SetActive(false);
            }
            else
            {
                _tokenIconImage.gameObject.SetActive(true);
                _tokenIconImage.sprite = missionToken;
            }
        }

  //--------------------------------PRIVATE METHODS--------------------------------//

        private void SetBackgroundcolor(Color color)
        {
            // Updates the Image and the button's defaultColor together, so the two never disagree.
            _background.color = color;
            _tileButton.defaultColor = color;
        }
      
  //--------------------------------FUNCTIONS--------------------------------//
  
        /// <summary> Adds a listener on end of objectives animation.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void SetEndOfObjectivesAnimation(System.Action callback)
        {
            // Checking HasCallback stops the same callback from being bound twice when this is
            // called again for the same tile.
            if (!_missionObjectiveWidget.onMissionObjectivesAnimationEnded.HasCallback(callback))
            {
                _missionObjectiveWidget.onMissionObjectivesAnimationEnded.Bind(callback);
            }
        }
  }
}
