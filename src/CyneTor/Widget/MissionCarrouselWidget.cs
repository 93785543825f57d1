/*
 * Lays out a horizontally scrolling strip of mission tiles in which one tile at a time can be
 * replaced by a single larger detailed tile. Tiles are created on demand by GetMissionTile, and
 * clicking one runs OpenDetailedTile, which hides it, slots the detailed tile into its place,
 * scrolls the content to centre it and widens the viewport. The open tile index (-1 when none is
 * open) is the shared state that SetViewportWidth and CloseDetailedTile read. Awake must run
 * first, because it measures the canvas and tile half-widths that all the position math uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CyneTor.Tool;

namespace CyneTor.Widget
{
    public class MissionCarrouselWidget : MonoBehaviour
    {
        [SerializeField]
        private AbstractMissionTileWidget _missionTilePrefab;
        [SerializeField]
        private DetailedPVEMissionTileWidget _detailedMissionTile;
        [SerializeField]
        private ScrollRect _carrouselScroll;

        private HorizontalLayoutGroup _carrouselHorizontalLayout;

        /// <summary>
        /// Half the reference canvas width, measured once in Awake; ResetCarrouselContent subtracts
        /// it so the focused tile is centred.
        /// </summary>
        private float _canvasWidth;

        /// <summary>
        /// Half widths of a normal tile and of the detailed tile; they serve both as viewport
        /// padding and as the unit for content positions.
        /// </summary>
        private float _viewportOffetNormal;
        private float _viewportOffetDetailed;

        private List<AbstractMissionTileWidget> _missionTiles = new List<AbstractMissionTileWidget>();

        private int _currentMissionTileIndex = -1;

        /// <summary>
        /// Reused each call and only x is written, so when the first or last tile is open only one
        /// side changes and the other keeps its previous value.
        /// </summary>
        private Vector2 _offsetLeft = Vector2.zero;
        private Vector2 _offsetRight = Vector2.zero;

        private Vector3 _contentNewPosition = Vector3.zero;

        // SIGNALS
        protected Signal.Signal<int> _onTileClicked = new Signal.Signal<int>();

        public Signal.Signal<int> onTileClicked { get { return _onTileClicked; } }
        public DetailedPVEMissionTileWidget detailedMissionTile { get { return _detailedMissionTile; } }
        public int currentMissionIndex { get { return _currentMissionTileIndex; } }
        

        public void Awake()
        {
            _carrouselHorizontalLayout = _carrouselScroll.content.GetComponent<HorizontalLayoutGroup>();
            var canvasScaler = this.GetComponent<Canvas>().rootCanvas.GetComponent<CanvasScaler>();
            // A match of exactly 0 means the canvas follows the reference width; any other value
            // takes the width from the reference height times the screen aspect, e.g. 1080 on a
            // 1920x1080 screen gives 1920, so 960 is stored.
            if (canvasScaler.matchWidthOrHeight == 0.0f)
            {
                _canvasWidth = canvasScaler.referenceResolution.x * 0.5f;
            }
            else
            {
                _canvasWidth = canvasScaler.referenceResolution.y * Screen.width / Screen.height * 0.5f;
            }
            _viewportOffetNormal = _missionTilePrefab.GetComponent<RectTransform>().rect.width * 0.5f;
            _viewportOffetDetailed = _detailedMissionTile.GetComponent<RectTransform>().rect.width * 0.5f;
            _detailedMissionTile.closeButton.onClick.AddListener(CloseDetailedTile);
            SetViewportWidth();
        }

        public AbstractMissionTileWidget GetMissionTile(int index)
        {
            // Creates only the missing tiles up to index: with 2 tiles, asking for index 4 creates
            // indices 2, 3 and 4; an existing index creates nothing.
            for(int i = _missionTiles.Count; i <= index; i++)
            {
                _missionTiles.Add(Instantiate(_missionTilePrefab));
                _missionTiles[i].transform.SetParent(_carrouselScroll.content);
                // Reparenting keeps world scale, so local scale is reset to one to match the
                // layout.
                _missionTiles[i].transform.localScale = Vector3.one;
                // OpenDetailedTile treats the int this signal passes as the tile's position in
                // _missionTiles.
                _missionTiles[i].onTileClicked.Bind(OpenDetailedTile);
                _missionTiles[i].InitMissionTile();
            }
            return _missionTiles[index];
        }

        public void HideUnusedTile(int nbMission)
        {
            // Tiles are only deactivated, so GetMissionTile can reuse them later; tiles below
            // nbMission are not reactivated here.
            for (int i = nbMission; i < _missionTiles.Count; ++i)
            {
                _missionTiles[i].gameObject.SetActive(false);
            }
        }

        public void OpenDetailedTile(int tileIndex)
        {
            // Restores the previously opened tile before switching, so only one normal tile is
            // ever hidden.
            if (_currentMissionTileIndex != -1)
            {
                _detailedMissionTile.gameObject.SetActive(false);
                _missionTiles[_currentMissionTileIndex].gameObject.SetActive(true);
            }
            _currentMissionTileIndex = tileIndex;
            _missionTiles[tileIndex].gameObject.SetActive(false);
            // Gives the detailed tile the hidden tile's sibling index, so layout order puts it in
            // that slot.
            _detailedMissionTile.transform.SetSiblingIndex(tileIndex);

            ResetCarrouselContent(true, tileIndex);
            SetViewportWidth();
            // Listeners run while the detailed tile is still inactive; it is shown only on the
            // next line.
            onTileClicked.Execute(tileIndex);
            _detailedMissionTile.gameObject.SetActive(true);
            if (((DetailedPVEMissionTileWidget)_detailedMissionTile).titletweenScale != null)
            {
                ((DetailedPVEMissionTileWidget)_detailedMissionTile).titletweenScale.PlayForward();
            }
        }

        /// <summary>
        /// The int from the close button's click is ignored; closing always acts on the currently
        /// open tile.
        /// </summary>
        private void CloseDetailedTile(int _)
        {
            if (_currentMissionTileIndex != -1)
            {
                _detailedMissionTile.gameObject.SetActive(false);

                _missionTiles[_currentMissionTileIndex].gameObject.SetActive(true);
                _currentMissionTileIndex = -1;
            }
            SetViewportWidth();
        }

        public bool IsDetailedTileOpen()
        {
            return !(_currentMissionTileIndex == -1);
        }

        /// <summary>
        /// With nothing open, or a middle tile open, both sides are padded by half a normal tile.
        /// With the first tile open, only the left side widens to half the detailed tile; with the
        /// last tile open, only the right side does.
        /// </summary>
        private void SetViewportWidth()
        {
            if (_currentMissionTileIndex == -1)
            {
                _offsetLeft.x = -_viewportOffetNormal;
                _offsetRight.x = _viewportOffetNormal;
            }
            else if (_currentMissionTileIndex == 0)
            {
                _offsetLeft.x = -_viewportOffetDetailed;
            }
            else if (_currentMissionTileIndex == _missionTiles.Count - 1)
            {
                _offsetRight.x = _viewportOffetDetailed;
            }
            else
            {
                _offsetLeft.x = -_viewportOffetNormal;
                _offsetRight.x = _viewportOffetNormal;
            }

            // A negative offsetMin.x and a positive offsetMax.x push the viewport edges outwards
            // past its parent.
            _carrouselScroll.viewport.offsetMin = _offsetLeft;
            _carrouselScroll.viewport.offsetMax = _offsetRight;
        }

        
        /// <summary>
        /// Zeroes the scroll velocity so leftover inertia does not drift away from the new
        /// position. Example with the detailed tile open: index 2, normal half 100, spacing 10,
        /// detailed half 150, canvas half 960 gives -(400 + 20 + 150 - 960) = 390, placing the
        /// detailed tile's centre at the canvas centre.
        /// </summary>
        private void ResetCarrouselContent(bool detailedTileIsOpen, int tileIndexToFocusOn = 0)
        {
            _carrouselScroll.velocity = Vector2.zero;
            if(detailedTileIsOpen)
            {
                _contentNewPosition.x = -((tileIndexToFocusOn * _viewportOffetNormal * 2) + (_carrouselHorizontalLayout.spacing * tileIndexToFocusOn) + _viewportOffetDetailed - _canvasWidth);
            }
            else
            {
                _contentNewPosition.x = -(_viewportOffetNormal * (tileIndexToFocusOn * 2 + 1)) - (_carrouselHorizontalLayout.spacing * tileIndexToFocusOn) + ((RectTransform)_carrouselScroll.transform).rect.width * 0.5f;
            }
            _carrouselScroll.content.localPosition = _contentNewPosition;
        }
    }
}
