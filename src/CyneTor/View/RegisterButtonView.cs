/*
 * When initialized, registers the AbstractButton component on the same GameObject with the shared
 * ButtonManager instance.
 */
using UnityEngine.UI;
using UnityEngine;
using Jalratix;

namespace CyneTor.View
{
    public class RegisterButtonView : Valmetec.View.AbstractView
    {
        public RegisterButtonView()
            : base()
        {

        }

        public override void Initialize()
        {
            ButtonManager.instance.RegisterButton(GetComponent<AbstractButton>());
        }
    }
}
