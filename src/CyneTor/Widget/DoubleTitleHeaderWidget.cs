/*
 * Header with a second, subtitle text.
 */
using Jalratix;
using CyneTor.Tool;
using UnityEngine;

namespace CyneTor.Widget
{
    public class DoubleTitleHeaderWidget : BasicHeaderWidget
    {
        [SerializeField] protected CustomText _subTitle;

        /// <summary>
        /// Sets the title through the inherited single-title overload, then sets the subtitle.
        /// </summary>
        public void SetHeader(string title, string subTitle)
        {
            SetHeader(title);
            SetSubTitle(subTitle);
        }

        public void SetSubTitle(string subTitle)
        {
            _subTitle.text = subTitle;
        }
    }
}
