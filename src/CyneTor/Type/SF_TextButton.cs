/*
 * A plain button whose press feedback fades the alpha of its first Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Type
{
    public class SF_TextButton : Jalratix.AbstractButton
    {
        protected override void Press(bool isPressed)
        {
            base.Press(isPressed);
            Color imageColor = _textComponents[0].color;

            if (isPressed)
            {
                imageColor.a = GameplayConfig.ALPHA_LEVEL_LOCKED;
                _textComponents[0].color = imageColor;
            }

            else
            {
                // Release always sets alpha to 1, so text that started translucent, say at 0.5,
                // ends fully opaque after one press.
                imageColor.a = 1;
                _textComponents[0].color = imageColor;
            }
        }
    }

}
