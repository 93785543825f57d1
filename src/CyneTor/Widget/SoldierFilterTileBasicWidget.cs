/*
 * A filter tile that can be toggled. It holds a selected flag and a filter id, shows the flag
 * through its background colour, and reports either the id or 0. A click flips the flag and raises
 * the new value. SetSelection changes the flag without raising anything, which lets a parent sync
 * tiles without echo signals.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type;
using CyneTor.Tool;
using CyneTor.Helper;
using Signal;
using CyneTor.View;

namespace CyneTor.Widget
{
    public class SoldierFilterTileBasicWidget : MonoBehaviour
    {
        [SerializeField]
        protected CustomText _filterName;

        [SerializeField]
        protected Image _background;

        [SerializeField]
        protected SF_BasicButton _tileButton;

        bool _isSelected;
        public bool isSelected { get { return _isSelected; } }

        /// <summary>
        /// Value reported while the tile is selected.
        /// </summary>
        uint _filterID;

        private Signal<bool> _onFilterClicked = new Signal<bool>();
        public Signal<bool> onFilterClicked { get { return _onFilterClicked; } }


        protected void Awake()
        {
            _tileButton.onClick.AddListener(OnFilterlicked);
        }

        public void Init(uint id, string name)
        {
            _filterID = id;
            _filterName.text = name;
        }

        public void SetSelection(bool isSelected)
        {
            _isSelected = isSelected;
            Select(isSelected);
        }

        /// <summary>
        /// An unselected tile gives 0, so an id of 0 cannot be told apart from an unselected tile.
        /// </summary>
        public uint GetFilterValue()
        {
            return _isSelected ? _filterID : 0;
        }

        protected void Select(bool isSelected)
        {
            if(isSelected)
            {
                _background.color = CustomColorHelper.TILE_ACTIVATE;
            }
            else
            {
                _background.color = CustomColorHelper.TILE_NORMAL;
            }
        }


        protected void SwitchSelection()
        {
            _isSelected = !_isSelected;
            Select(_isSelected);
        }

        #region button handler
        /// <summary>
        /// The flip comes before the signal, so listeners receive, and can read back, the new
        /// state.
        /// </summary>
        protected void OnFilterlicked(int a)
        {
            SwitchSelection();
            _onFilterClicked.Execute(_isSelected);
        }


        #endregion
    }
}
