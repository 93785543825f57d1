/*
 * Enemy tile showing a portrait, an elite label and a level.
 */
using CyneTor.Helper;
using CyneTor.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class EnemyTileWidget : MonoBehaviour
    {
        [SerializeField] private Image _portrait;
        [SerializeField] private GameObject _statusLabel;
        [SerializeField] private CustomText _levelLabel;

        private void Awake()
        {
            // The tile's own Image gets the normal tile colour when it wakes.
            GetComponent<Image>().color = CustomColorHelper.TILE_NORMAL;
        }

        public void SetEnemytile(Sprite portrait, bool isElite, string level)
        {
            _portrait.sprite = portrait;
            // The elite label is shown only for elite enemies, and the level string is shown as
            // given.
            _statusLabel.SetActive(isElite);
            _levelLabel.text = level;
        }
    }
}
