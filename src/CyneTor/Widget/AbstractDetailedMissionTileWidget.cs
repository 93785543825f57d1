/*
 * Base for the detailed mission panel. It fills in the name, arena, recommended power and colours,
 * and shows or hides the boss portrait and a fixed set of enemy tiles. The close, fight and reward
 * pool references are exposed so that other code can wire them up.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type;
using CyneTor.Tool;

namespace CyneTor.Widget
{
    public abstract class AbstractDetailedMissionTileWidget : MonoBehaviour
    {
        public SF_BasicButton closeButton;
        public SF_TitlePriceButton fightButton;

        [SerializeField] private ItemPoolWidget _rewardPool;
        [SerializeField] private CustomText _missionName;
        [SerializeField] private CustomText _arenaName;
        [SerializeField] private CustomText _recoPower;
        [SerializeField] private Image _background;
        [SerializeField] private Image _bossPortrait;
        [SerializeField] private EnemyTileWidget[] _enemyTiles;
        [SerializeField] private Image _enemiesBackground;

        public ItemPoolWidget rewardPool { get { return _rewardPool; } }

        /// <summary>
        /// The extra args are unused here and are left for subclasses.
        /// </summary>
        public virtual void SetDetailedTile(string missionName, string arenaName, int recommandedPower, Color backgroundcolor, Color enemiesBackGroundColor, params object[] args)
        {
            _missionName.text = missionName;
            _arenaName.text = arenaName;
            // Recommended power is shown as a plain integer with no formatting.
            _recoPower.text = recommandedPower.ToString();
            _background.color = backgroundcolor;
            _enemiesBackground.color = enemiesBackGroundColor;
        }

        public virtual void SetEnemy(int index, Sprite portrait, bool isElite, int level)
        {
            // Indexes beyond the configured enemy tiles are ignored. A valid tile is reactivated
            // before it is filled, so a tile hidden earlier reappears.
            if (index < _enemyTiles.Length)
            {
                _enemyTiles[index].gameObject.SetActive(true);
                _enemyTiles[index].SetEnemytile(portrait, isElite, level.ToString());
            }
        }

        public virtual void HideEnemy(int index)
        {
            _enemyTiles[index].gameObject.SetActive(false);
        }

        /// <summary>
        /// The boss portrait object is shown only while a boss is set.
        /// </summary>
        public void SetBoss(Sprite portrait)
        {
            _bossPortrait.gameObject.SetActive(true);
            _bossPortrait.sprite = portrait;
        }

        public void HideBoss()
        {
            _bossPortrait.gameObject.SetActive(false);
        }
    }
}
