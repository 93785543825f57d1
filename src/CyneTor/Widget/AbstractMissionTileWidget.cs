/*
 * Base for clickable mission tiles. It fills in the mission and arena names, and when the tile's
 * button is clicked it reports the index it was given through a signal.
 */
using UnityEngine;
using Signal;
using CyneTor.Tool;
using CyneTor.Type;

namespace CyneTor.Widget
{
    public abstract class AbstractMissionTileWidget : MonoBehaviour
    {
        [SerializeField] protected CustomText _missionName;
        [SerializeField] protected CustomText _arenaName;
        protected SF_BasicButton _tileButton;
        private int _tileIndex;

        protected Signal<int> _onTileClicked = new Signal<int>();
        public Signal<int> onTileClicked { get { return _onTileClicked; } }

        /// <summary>
        /// The serialized mission name is overwritten with the first CustomText found in children.
        /// The same object must carry an SF_BasicButton.
        /// </summary>
        protected void Awake()
        {
            _missionName = GetComponentInChildren<CustomText>();
            _tileButton = GetComponent<SF_BasicButton>();
            _tileButton.onClick.AddListener(OnTileClick);
        }


        public virtual void InitMissionTile()
        {
        }

        /// <summary>
        /// The index is stored for click reporting, and filling the tile also makes it visible.
        /// </summary>
        public virtual void SetMissionTile(int index, string missionName, string arenaName, bool isUnlocked, params object[] args)
        {
            _tileIndex = index;
            _missionName.text = missionName;
            _arenaName.text = arenaName;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The button's int argument is ignored and the stored tile index is emitted instead.
        /// </summary>
        private void OnTileClick(int a)
        {
            _onTileClicked.Execute(_tileIndex);
        }
    }
}
