/*
 * Shows one gear-status icon whose sprite, colour and visibility depend on the state passed in.
 */
using CyneTor.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class BasicGearWidget : MonoBehaviour
    {
        public enum BasicGearState
        {
            EQUIPED,
            FIND,
            CAN_BE_EQUIPED,
            COULD_BE_EQUIPED
        }

        [SerializeField] private Image _gearImage;
        [SerializeField] private Sprite _gearEquipedIcon;
        [SerializeField] private Sprite _gearCanBeEquipedIcon;

        public void RefreshGearIcon(BasicGearState state)
        {
            // EQUIPED uses the equipped icon in green. CAN_BE_EQUIPED and COULD_BE_EQUIPED share
            // the other icon, in yellow and in fading yellow. Any unlisted value leaves the image
            // untouched.
            switch (state)
            {
                case BasicGearState.EQUIPED:
                    _gearImage.gameObject.SetActive(true);
                    _gearImage.sprite = _gearEquipedIcon;
                    _gearImage.color = CustomColorHelper.VALID_GREEN;
                    break;

                case BasicGearState.FIND:
                    // FIND only hides the image; the sprite and colour keep their previous values.
                    _gearImage.gameObject.SetActive(false);
                    break;

                case BasicGearState.CAN_BE_EQUIPED:
                    _gearImage.gameObject.SetActive(true);
                    _gearImage.sprite = _gearCanBeEquipedIcon;
                    _gearImage.color = CustomColorHelper.SUN_YELLOW;
                    break;
                case BasicGearState.COULD_BE_EQUIPED:
                    _gearImage.gameObject.SetActive(true);
                    _gearImage.sprite = _gearCanBeEquipedIcon;
                    _gearImage.color = CustomColorHelper.FADING_YELLOW;
                    break;

            }
        }
    }
}
