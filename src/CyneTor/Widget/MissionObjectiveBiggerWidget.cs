/*
 * Adds a row of death icons and a time-difference label to the big objective widget. SetDeadIcons
 * rebuilds the icon row on every call, while the time label is shown by SetTimeDifference and
 * hidden by HideDifferenceTime.
 */
using CyneTor.Helper;
using CyneTor.Tool;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Widget;

namespace CyneTor.Widget
{
    public class MissionObjectiveBiggerWidget : MissionObjectiveBigWidget
    {
        [SerializeField]
        private CustomText _timeDifference;
        [SerializeField]
        private Image _deadIconPrefab;
        [SerializeField]
        private Transform _surviveObjectiveDeath;
        private List<Image> _deadIconsImage;


        public void SetDeadIcons(int numberDeath)
        {
            //Safety, fast to do
            foreach (Transform deadIcon in _surviveObjectiveDeath.transform)
            {
                // Destroy takes effect at the end of the frame, so the old icons are still present
                // while the new ones are added.
                Destroy(deadIcon.gameObject);
            }

            // A fresh list is built on each call; references to the old icons are dropped.
            _deadIconsImage = new List<Image>();
            for(int i = 0; i < numberDeath; i++)
            {
                _deadIconsImage.Add(Instantiate(_deadIconPrefab));
                _deadIconsImage[i].transform.SetParent(_surviveObjectiveDeath);
                _deadIconsImage[i].color = CustomColorHelper.TILE_NORMAL;
            }
        }

        public void SetTimeDifference(string timeDifference)
        {
            // Reactivated on every call, because HideDifferenceTime may have turned it off.
            _timeDifference.gameObject.SetActive(true);
            _timeDifference.text = timeDifference;
            _timeDifference.color = CustomColorHelper.TILE_NORMAL;
        }

        public void HideDifferenceTime()
        {
            _timeDifference.gameObject.SetActive(false);
        }
    }

}
