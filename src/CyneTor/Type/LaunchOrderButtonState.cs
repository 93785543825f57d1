/*
 * Holds one launch-order button state: an id, whether it can be clicked, whether the ready
 * indicator shows, and a tint. Update paints image slots 0 and 1 with the tint, toggles slot 2 as
 * the ready indicator, and fades slot 3 to the tint's alpha. At least four images are required.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;

namespace CyneTor.Type
{
	public class LaunchOrderButtonState : IButtonState
	{
		public bool displayReady;
		public Color color = Color.white;

		public LaunchOrderButtonState(int stateId, bool displayReady, params System.Object[] args)
		{
			this.stateId = stateId;
			this.isInteractable = true;
			this.displayReady = displayReady;

			// Only bool and Color arguments are used. If one type appears more than once, the last
			// one wins.
			foreach(System.Object arg in args)
			{
				if(arg is bool)
				{
					this.isInteractable = (bool)arg;
				}
				else if(arg is Color)
				{
					this.color = (Color)arg;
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

		public void Update(ref Text[] texts, ref Image[] images, ref AudioSource a)
		{
			images[0].color = color;
			images[1].color = color;
			images[2].gameObject.SetActive(displayReady);
			images[3].CrossFadeAlpha(color.a, 0F, true);
		}
	}
}
