/*
 * Pairs a string with a Unity Color; the constructor replaces both defaults.
 */
using UnityEngine;

namespace CyneTor.Type
{
    public class TextAndColor
    {
        public string text = string.Empty;
        public Color color = Color.white;

        public TextAndColor(string text, Color color)
        {
            this.text = text;
            this.color = color;
        }
    }
}
