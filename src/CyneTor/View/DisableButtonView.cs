/*
 * On initialization, fetches the object's SF_AbstractStateButton, initializes it and sets it to
 * state 2.
 */
using UnityEngine;
using Valmetec.View;
using CyneTor.Type;

namespace CyneTor.View
{
	public class DisableButtonView : AbstractView
	{
		private SF_AbstractStateButton _button;

		public DisableButtonView()
		{

		}

		public override void Initialize()
		{
			_button = GetComponent<SF_AbstractStateButton>();
			_button.InitButton();
			_button.ChangeState(2);
		}
	}
}
