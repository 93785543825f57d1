/*
 * Fills a soldier portrait card: picture, level, power, weapon name, rank stars and an optional
 * buff icon. Awake sets fixed colours. The rank widget is created on the first SetSoldierPortrait
 * call and reused after that.
 */
using CyneTor.Helper;
using CyneTor.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class SoldierPortraitWidget : MonoBehaviour
    {
        [SerializeField]
        private Image       _portrait;
        [SerializeField]
        private Image       _buffIcon;
        [SerializeField]
        private Image       _weaponRarity;

        [SerializeField]
        private CustomText  _level;
        [SerializeField]
        private CustomText  _weaponName;
        [SerializeField]
        private CustomText  _power;

        [SerializeField]
        private Transform   _rankParent;
        [SerializeField]
        private SoldierRankWidget _rankWidgetPrefab;

        private SoldierRankWidget _rankWidget;

        private void Awake()
        {
            _power.color = CustomColorHelper.ACTIVE_BLUE;
            _buffIcon.color = CustomColorHelper.TURQUOISE;
            _weaponRarity.color = Color.magenta;
        }

        public void SetSoldierPortrait(Sprite portrait, int soldierLevel, int rank, int power, string weaponName, bool gotBuff, Color buffColor = default(Color))
        {
            // Creating the widget only once keeps repeated calls from stacking rank widgets under
            // _rankParent.
            if (_rankWidget == null)
            {
                _rankWidget = GameObject.Instantiate(_rankWidgetPrefab).GetComponent<SoldierRankWidget>();
                _rankWidget.transform.SetParent(_rankParent);
                _rankWidget.transform.localScale = Vector3.one;
                ((RectTransform)_rankWidget.transform).offsetMin = Vector2.zero;
                ((RectTransform)_rankWidget.transform).offsetMax = Vector2.zero;
            }


            _portrait.sprite = portrait;
            _level.text = soldierLevel.ToString();
            _power.text = power.ToString();
            _weaponName.text = weaponName;

            // The rank is always drawn as unlocked here.
            _rankWidget.SetRank(true, rank);

            _buffIcon.gameObject.SetActive(gotBuff);
            // This replaces the turquoise set in Awake on every call. Leaving out buffColor gives
            // default(Color), which is (0,0,0,0) and so fully transparent.
            _buffIcon.color = buffColor;
        }
    }
}
