/*
 * Builds a row of rating stars from a prefab and keeps them in step. A click on any star lights
 * that star and every star before it, then the row re-raises the star's zero-based index through
 * onRatingClicked. Init must run before the other methods, since they all walk the _stars array it
 * fills.
 */
using Signal;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.Widget
{
    public class SF_RatingWidget : MonoBehaviour
    {
        [SerializeField]
        private RatingStarWidget _ratingStarPrefab;
        [SerializeField]
        private int _nbStar = 5;
        /// <summary>
        /// With the default 5 stars, PlayUnselectedFeedback starts the bounces at 0, 0.1, 0.2, 0.3
        /// and 0.4 s, which gives a left-to-right wave.
        /// </summary>
        private float _delayBetweenWave = 0.1f;

        private RatingStarWidget[] _stars;

        private Signal<int> _onRatingClicked = new Signal<int>();
        public Signal<int> onRatingClicked { get { return _onRatingClicked; } }

        public void Init()
        {
            _stars = new RatingStarWidget[_nbStar];
            for (int i = 0; i < _nbStar; i++)
            {
                _stars[i] = GameObject.Instantiate(_ratingStarPrefab).gameObject.GetComponent<RatingStarWidget>();
                _stars[i].Init(i);
                _stars[i].onStarClicked.Bind(RatingClickedHandler);
                _stars[i].transform.SetParent(transform);
                _stars[i].transform.localScale = Vector2.one;
            }
        }

        public void DisplayHalos(bool display)
        {
            for (int i= 0; i< _nbStar; i++)
            {
                _stars[i].DisplayHalo(display);
            }
        }

        /// <summary>
        /// nbSelectedStar is a count from 0 to _nbStar. For example, 3 with 5 stars colours stars
        /// 0–2 yellow and stars 3–4 grey. Values outside that range index past the array.
        /// </summary>
        public void SetSelection(int nbSelectedStar)
        {
            for (int i = 0; i < nbSelectedStar; i++)
            {
                _stars[i].Select(true);
            }

            for (int i = nbSelectedStar; i < _nbStar; i++)
            {
                _stars[i].Select(false);
            }
        }

        public void PlayUnselectedFeedback()
        {
            for (int i = 0; i < _nbStar; i++)
            {
                _stars[i].NeedSelectionFeedback(i * _delayBetweenWave);
            }
        }

        #region Button handler

        private void RatingClickedHandler(int clickedStarIndex)
        {
            // The index is zero-based but SetSelection takes a count, hence the +1: clicking index
            // 2 lights three stars.
            SetSelection(clickedStarIndex + 1);
            _onRatingClicked.Execute(clickedStarIndex);
        }

        #endregion
    }
}
