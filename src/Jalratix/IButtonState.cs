/*
 * A button state with an ID and an interactable flag, applied through Update to texts, images and
 * audio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalratix {

	public interface IButtonState
	{
		int stateId {
			get;
			set;
		}

		bool isInteractable {
			get;
			set;
		}

		void Update(ref Text[] texts, ref Image[] images, ref AudioSource audio);
	}
}
