/*
 * Cycles the selected soldier backward and forward through the player's sorted soldier ids using
 * two buttons. A cached index into sortedSoldierIds is reset to the selected soldier's position
 * when the component is enabled and whenever the current soldier changes. Each button press moves
 * the index with wrap-around and dispatches a SELECT_SOLDIER event for the id at the new position.
 */
using ZalroZa;
using RenleTia;
using Valmetec.View;
using CyneTor.Event;
using CyneTor.Type;
using CyneTor.Model;
using UnityEngine;
using ValmetecLang.Event;
using ValmetecLang.Service;
using ValmetecLang.Model;

namespace CyneTor.View
{
    public class SwitchSoldierView : AbstractView
    {
        [SerializeField]
        private SF_BasicButton _previousSoldierButton;
        [SerializeField]
        private SF_BasicButton _nextSoldierButton;

        private PlayerModel _playerModel;

        /// <summary>
        /// Position in sortedSoldierIds; it is valid only while that list is not empty.
        /// </summary>
        private int _currentSortingIndex;

        public SwitchSoldierView()
        {
        }

        public override void Initialize()
        {
            _playerModel = WaitModel<PlayerModel>();

			_previousSoldierButton.onClick.AddListener(SwitchCurrentSoldierToPrevious);
            _nextSoldierButton.onClick.AddListener(SwitchCurrentSoldierToNext);

            this.enabled = true;
        }

        public override void InitializationComplete()
        {
            // From here on, every change of current soldier re-syncs the index.
            _playerModel.currentSoldierChanged.Bind(ResetCurrentSortingIndex);
        }

        public void OnEnable()
        {
            ResetCurrentSortingIndex(0);
        }

        /// <summary>
        /// The soldierId argument is not read; the search uses selectedSoldierId. If that id is not
        /// in the list, the previous index is kept.
        /// </summary>
        private void ResetCurrentSortingIndex(uint soldierId)
        {
            for (int i = 0; i < _playerModel.sortedSoldierIds.Count; i++)
            {
                if (_playerModel.sortedSoldierIds[i] == _playerModel.selectedSoldierId)
                {
                    _currentSortingIndex = i;
                    break;
                }
            }
        }

        private void SwitchCurrentSoldierToPrevious(int i)
        {
            // This wraps at the start. With five soldiers, going back from index 0 gives index 4.
            // An empty list gives -1, and the lookup below then throws.
            if (_currentSortingIndex > 0)
            {
                _currentSortingIndex--;
            }
            else
            {
                _currentSortingIndex = _playerModel.sortedSoldierIds.Count - 1;
            }

            Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, _playerModel.sortedSoldierIds[_currentSortingIndex]));
        }

        private void SwitchCurrentSoldierToNext(int i)
        {
            // This wraps at the end. With five soldiers, going forward from index 4 gives index 0.
            if (_currentSortingIndex < _playerModel.sortedSoldierIds.Count -1)
            {
                _currentSortingIndex++;
            }
            else
            {
                _currentSortingIndex = 0;
            }

            Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, _playerModel.sortedSoldierIds[_currentSortingIndex]));
        }

    }
}
