/*
 * Clickable soldier tile. On wake it creates its own portrait from a prefab, fills it from a
 * soldier's progression, and emits that soldier's id when clicked. Its background colour switches
 * between the normal and red tile tints.
 */
using Signal;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class ClickablePortraitWidget : MonoBehaviour
    {
        [SerializeField] private SoldierPortraitWidget _soldierPortraitPrefab;
        [SerializeField] private Image _background;

        private SoldierPortraitWidget _portrait;

        private uint _soldierID;

        protected Signal<uint> _onTileClicked = new Signal<uint>();
        public Signal<uint> onTileClicked { get { return _onTileClicked; } }

        private void Awake()
        {
            // The portrait is created once per tile and parented under it. SetParent keeps the
            // world position by default.
            _portrait = GameObject.Instantiate<SoldierPortraitWidget>(_soldierPortraitPrefab).GetComponent<SoldierPortraitWidget>();
            _portrait.transform.SetParent(transform);
            _background.color = CustomColorHelper.TILE_NORMAL;
            GetComponent<SF_BasicButton>().onClick.AddListener(OnClickedOnTile);
        }

        public void SetPickSoldierTile(Sprite portrait, SoldierProgression progression, string weaponName, bool gotBuff, Color buffColor = new Color())
        {
            // The soldier id is kept so that clicks can report it.
            _soldierID = progression.soldierId;
            _portrait.SetSoldierPortrait(portrait, progression.soldierLevel, progression.rank, progression.power, weaponName, gotBuff, buffColor);
        }

        public void SetCouldFit(bool couldFitHardGating)
        {
            // Passing true gives the red tile colour and false the normal one.
            _background.color = couldFitHardGating ? CustomColorHelper.TILE_RED : CustomColorHelper.TILE_NORMAL;
        }

        private void OnClickedOnTile(int a)
        {
            // The button's int argument is ignored and the stored soldier id is sent.
            _onTileClicked.Execute(_soldierID);
        }
    }
}
