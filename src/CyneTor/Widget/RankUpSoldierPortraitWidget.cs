/*
 * Shows a soldier's portrait and faction sprites and passes rank display and highlighting on to
 * its SoldierRankHighlightedWidget.
 */
using CyneTor.Widget;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
  public class RankUpSoldierPortraitWidget : MonoBehaviour
  {
  //--------------------------------ATTRIBUTES--------------------------------//
  
    [SerializeField] private Image _portrait;
    [SerializeField] private Image _faction;
    [SerializeField] private SoldierRankHighlightedWidget _rankWidget;

  //--------------------------------PUBLIC METHODS--------------------------------//
  
    public void SetSoldierPortrait(Sprite portrait, Sprite faction, int rank)
    {
        _portrait.sprite = portrait;
        _faction.sprite = faction;
        // Every call passes true as the first argument of SetRank.
        _rankWidget.SetRank(true, rank);
    }

    public void HighllightRank(int highlightRank)
    {
        _rankWidget.HighlightRank(highlightRank);
    }
  }
}
