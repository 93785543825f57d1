/*
 * Wraps a rank widget with a glow that marks one rank. SetRank draws the rank, hides the glow and
 * resets the scales of stars 1 to NUMBER_STARS. HighlightRank then enlarges one rank by 10% and
 * places the glow on it.
 */
using CyneTor.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class SoldierRankHighlightedWidget : MonoBehaviour
    {
        [SerializeField]
        private SoldierRankWidget		_soldierRank;
		[SerializeField]
		private Image					_glow;
		
		public void			SetRank(bool isUnlocked, int rank)
		{
			_soldierRank.SetRank(isUnlocked, rank);
			_glow.gameObject.SetActive(false);
            
			// Star indices are one-based here, running from 1 through NUMBER_STARS.
			for (int i = 1; i <= SoldierRankWidget.NUMBER_STARS; i++)
			{
				_soldierRank.getRankTransform(i).localScale = new Vector3(1, 1);
			}
		}

		public void			HighlightRank(int highlightedRank)
		{
			RectTransform HighlightedRankTransform = _soldierRank.getRankTransform(highlightedRank);
			HighlightedRankTransform.localScale = new Vector3(1.1f, 1.1f);
			
			_glow.rectTransform.localScale = HighlightedRankTransform.localScale;
			_glow.rectTransform.localPosition = HighlightedRankTransform.localPosition;
			// For example, if NUMBER_STARS were 5, rank 3 would glow yellow and rank 6 would glow
			// red.
			_glow.color = highlightedRank <= SoldierRankWidget.NUMBER_STARS ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.PUR_RED;
            _glow.rectTransform.localScale = new Vector3(1.1f, 1.1f);
            _glow.gameObject.SetActive(true);
		}
    }
}
