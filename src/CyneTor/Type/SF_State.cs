/*
 * A button state configured from an untyped argument list. The constructor sorts each argument by
 * exact runtime type into title, sprite, colour or interactability. Update draws the state onto a
 * button's first Text and first Image.
 */
using UnityEngine;
using Jalratix;

namespace CyneTor.Type
{
    public class SF_State : IButtonState
    {
        public string title;
        public Sprite sprite;
        public System.Action<int> callback;
        public Color color = Color.white;
        /// <summary>
        /// Stays true until a Color argument is seen, which tells SF_StateButton.AddState to apply
        /// the button's default colour.
        /// </summary>
        public bool colorUndefined = true;

        public SF_State(int stateId, params object[] args)
        {
            this.stateId = stateId;
            // Interactable unless a bool argument says otherwise.
            isInteractable = true;
            
            int length = args.Length;

            for (int i = 0; i < length; i++)
            {
                if (args[i] == null)
                    continue;

                // Types must match exactly, so subclasses don't match, and when a type repeats the
                // last argument wins. Example: (3, sprite, Color.red, false) sets the sprite,
                // colour red, colorUndefined false and isInteractable false, and leaves title
                // null.
                if (args[i].GetType() == typeof(bool))
                    isInteractable = (bool) args[i];

                if (args[i].GetType() == typeof(string))
                    title = (string) args[i];

                if (args[i].GetType() == typeof(Sprite))
                    sprite = (Sprite) args[i];

                if (args[i].GetType() == typeof(Color))
                {
                    color = (Color) args[i];
                    colorUndefined = false;
                }
            }
        }

        public int stateId
        {
            get; set;
        }

        public bool isInteractable 
        {
            get; set;
        }

        public void Update(ref UnityEngine.UI.Text[] texts, ref UnityEngine.UI.Image[] images, ref AudioSource a)
        {
            // A null title leaves the existing label text in place.
            if (texts.Length > 0 && title != null)
                texts[0].text = title;

            if (images.Length > 0)
            {
                // overrideSprite changes the shown sprite without touching the Image's own sprite.
                images[0].overrideSprite = sprite;
                images[0].color = color;
            }
        }

    }
}
