/*
 * An SF_ButtonState that also keeps a GameObject argument as its content parent, which
 * SF_SelectOrderButton shows or hides. Its Update sets sprite and colour on the first Image before
 * handing over to the base drawing.
 */
using UnityEngine;
using Jalratix;

namespace CyneTor.Type
{
    public class SF_SwapContentButtonState : SF_ButtonState
    {
        public GameObject parent;

        public SF_SwapContentButtonState(int stateId, params object[] args): base(stateId, args)
        {
            isInteractable = true;

            for (int i = 0, l = args.Length; i < l; i++)
            {
                // The last GameObject in args becomes parent; other argument types are left to the
                // base constructor.
                if (args[i].GetType() == typeof(GameObject))
                    parent = (GameObject) args[i];
            }
        }

        public override void Update(ref UnityEngine.UI.Text[] _texts, ref UnityEngine.UI.Image[] images, ref AudioSource a)
        {
            if (images.Length > 0)
            {
                images[0].overrideSprite = sprite;
                images[0].color = color;
            }
            base.Update(ref _texts, ref images, ref a);
        }

    }

}
