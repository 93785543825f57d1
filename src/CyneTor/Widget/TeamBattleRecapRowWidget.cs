/*
 * Fills one row of a team battle recap: the soldier's names, portrait and kill icons, a rounded
 * value and rate, a colored gauge, and markers for MVP, guest and death. The kill icons are pooled
 * inside the row. A dead soldier's portrait uses a desaturating material copy that is made on
 * first need.
 */
using System.Collections.Generic;
using CyneTor.Model;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
  public class TeamBattleRecapRowWidget : MonoBehaviour
  {
    [SerializeField]
    private Image _soldierImage = null;
    [SerializeField]
    private Image _soldierDeadImage = null;
    [SerializeField]
    private Text _soldierFirstNameText = null;
    [SerializeField]
    private Text _soldierSecondNameText = null;
    [SerializeField]
    private Text _valueText = null;
    [SerializeField]
    private Text _valuePerSecondText = null;
    [SerializeField]
    private Image _gaugeImage = null;
    [SerializeField]
    private Image _backgroundImage = null;
    [SerializeField]
    private GameObject _mvpGO = null;
    [SerializeField]
    private GameObject _guestGO = null;
    [SerializeField]
    private GameObject _killPrefab = null;
    [SerializeField]
    private Transform _killContainer = null;
    [SerializeField]
    private Material _desaturateMaterial = null;

    private Material _desaturateMaterialInstance = null;
    private List<GameObject> _killIcons = new List<GameObject>();

    private static string PER_SECOND = "/s";
    private static float ALPHA_DEAD_SOLDIER = 0.25f;
    private static float ALPHA_ALIVE_SOLDIER = 0.4f;

    private void Awake()
    {
      
    }

    public void SetContent(
      string firstName,
      string secondName,
      Sprite soldierSprite,
      int enemyKilled,
      float value,
      float valuePerSecond,
      float percent,
      Color color,
      bool isDead,
      bool isMVP,
      bool isGuest = false
    )
    {
      // Names are converted to upper case, so a null name throws here.
      this._soldierFirstNameText.text = firstName.ToUpper();
      this._soldierSecondNameText.text = secondName.ToUpper();
      this._soldierImage.sprite = soldierSprite;
      // Kill icons are reused: all of them are hidden, then the first enemyKilled are shown, and
      // new ones are created only when needed. Going from 3 kills to 1 hides all three and shows
      // the first again; the list never shrinks.
      for(int i = 0; i < this._killIcons.Count; i++) {
        this._killIcons[i].gameObject.SetActive(false);
      }
      for(int i = 0; i < enemyKilled; i++) {
        if(i >= this._killIcons.Count) {
          this._killIcons.Add(GameObject.Instantiate(this._killPrefab, this._killContainer));
        }
        this._killIcons[i].gameObject.SetActive(true);
      }
      this._valueText.text = Mathf.RoundToInt(value).ToString();
      
      // A negative rate hides the rate text, while a rate of 12.6 shows as "13/s".
      if(valuePerSecond >= 0) {
        this._valuePerSecondText.text = Mathf.RoundToInt(valuePerSecond).ToString() + PER_SECOND;
        this._valuePerSecondText.gameObject.SetActive(true);
      } else {
        this._valuePerSecondText.gameObject.SetActive(false);
      }

      if(isDead) {
        // One copy of the material is made per row and reused, so enabling the keyword does not
        // change the shared asset.
        if(this._desaturateMaterialInstance == null) {
          this._desaturateMaterialInstance = new Material(this._desaturateMaterial);
          this._desaturateMaterialInstance.EnableKeyword(ShaderModel.DESATURATE_KEYWORD);
        }
        this._soldierImage.material = this._desaturateMaterialInstance;
      }
      else {
        // With a null material, the Image falls back to its default material.
        this._soldierImage.material = null;
      }
      
      this._gaugeImage.color = color;
      // percent is used directly as the fill fraction, so 0.5 fills half of the gauge.
      this._gaugeImage.fillAmount = percent;
      this._backgroundImage.color = isDead ? Color.white : Color.black;
      this._mvpGO.SetActive(isMVP);
      this._guestGO.SetActive(isGuest);
      this._soldierDeadImage.enabled = isDead;
      // Dead rows get a white background at 0.25 alpha and alive rows a black one at 0.4; the zero
      // duration applies the alpha at once.
      this._backgroundImage.CrossFadeAlpha(isDead ? ALPHA_DEAD_SOLDIER : ALPHA_ALIVE_SOLDIER, 0.0f, true);
    }
  }
}
