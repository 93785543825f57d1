/*
 * Shows a soldier's rank as a row of star images, with one sprite for unlocked and another for
 * locked. SetRank gathers the child Images on first use and hands SetColor three colors, which it
 * spreads over the stars by rank. getRankTransform maps a rank back to the star that shows it.
 */
using UnityEngine;

namespace CyneTor.Widget {
  using UI = UnityEngine.UI;


  public class SoldierRankWidget : MonoBehaviour {
    public static readonly int NUMBER_STARS = 5;

    [SerializeField]
    private Sprite _unlockedRankIcon = null;
    [SerializeField]
    private Sprite _lockedRankIcon = null;

    protected UI.Image[] _rankIconImages = new UI.Image[NUMBER_STARS];

    public virtual void SetRank(bool isUnlocked, int rank) {
      // The array starts as five empty slots, so a null first slot means the child Images have not
      // yet been gathered.
      if(_rankIconImages[0] == null) {
        _rankIconImages = this.GetComponentsInChildren<UI.Image>();
      }

      if(isUnlocked) {
        SetColor(rank, this._unlockedRankIcon,
          Helper.CustomColorHelper.PUR_BLACK,
          Helper.CustomColorHelper.SUN_YELLOW,
          Helper.CustomColorHelper.PUR_RED);
      } else {
       SetColor( rank, this._lockedRankIcon,
        Helper.CustomColorHelper.PUR_BLACK,
        Helper.CustomColorHelper.DARK_GREY,
        Helper.CustomColorHelper.WARM_GREY);
      }
    }

    private void SetColor(int rank, Sprite sprite, Color level0, Color level1, Color level2) {
      for(int i = 0; i < this._rankIconImages.Length; i++) {
        this._rankIconImages[i].sprite = sprite;
        // Ranks up to the star count color that many stars with level1 and the rest with level0.
        // Higher ranks wrap: with 5 stars, rank 7 paints stars 0 and 1 with level2 and stars 2 to
        // 4 with level1.
        if(rank <= this._rankIconImages.Length) {
          if(i < rank) {
            this._rankIconImages[i].color = level1;
          } else {
            this._rankIconImages[i].color = level0;
          }

        } else {
          if(i < rank - this._rankIconImages.Length) {
              this._rankIconImages[i].color = level2;
            } else {
              this._rankIconImages[i].color = level1;
            }
        }
      }
    }

    public RectTransform getRankTransform(int rank)
    {
      // Wraps the same way as SetColor: rank 7 with 5 stars gives index 1.
      int index = (rank - 1) % NUMBER_STARS;
      return this._rankIconImages[index].rectTransform;
    }
  }
}
