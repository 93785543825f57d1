/*
 * Holds one objective icon with a halo and a colour tween from normal tile colour to sun yellow.
 * The owning widget calls Init first, since it fetches the unlock sequence that SetDelay and the
 * parent's animation use.
 */
using CyneTor.Helper;
using CyneTor.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class MissionObjectiveIconWidget : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Image _haloImage;

        [SerializeField]
        private TweenColor _iconTweenColor;

        /// <summary>
        /// Set in Init from the component on this object, so it is null until Init runs.
        /// </summary>
        [HideInInspector]
        public UIAnimationSequence unlockSequence;

        public void Init(Sprite icon)
        {
            _icon.sprite = icon;
            _haloImage.color = CustomColorHelper.SUN_YELLOW;
            _iconTweenColor.from = CustomColorHelper.TILE_NORMAL;
            _iconTweenColor.to = CustomColorHelper.SUN_YELLOW;

            unlockSequence = this.GetComponent<UIAnimationSequence>();
        }

        /// <summary>
        /// Each clip waits nbDelay tween durations, so icons unlock one after another: with a
        /// duration of 0.5, nbDelay 2 gives a 1 second delay.
        /// </summary>
        public void SetDelay(int nbDelay)
        {
            for(int i = 0; i < unlockSequence.clips.Count; ++i)
            {
                unlockSequence.clips[i].delay = nbDelay * _iconTweenColor.duration;
            }
        }
        
        public void SetColor(Color iconColor)
        {
            _icon.color = iconColor;
        }
    }
}
