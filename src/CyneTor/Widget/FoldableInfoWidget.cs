/*
 * Opens a section one way only. Init hooks the button, and the first click, or a direct call to
 * Open, shows and hides the configured objects. Open also strips the button's listeners, so it
 * cannot be folded back by clicking.
 */
using UnityEngine;
using CyneTor.Type;

namespace CyneTor.Widget
{
	public class FoldableInfoWidget : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] gameObjectsToShow;
		
		[SerializeField]
		private GameObject[] gameObjectsToHide;
		
		public SF_BasicButton	button;
		
		
		public void Init()
		{
			button.onClick.AddListener(OnClick);
		}
		
		private void OnClick(int a)
		{
			Open();
		}
		
		public void Open()
		{
			// Removes every listener on the button, including any added outside Init.
			button.onClick.RemoveAllListeners();
			for (int i = 0; i < gameObjectsToShow.Length; i++)
			{
				gameObjectsToShow[i].SetActive(true);
			}
			
			for (int i = 0; i < gameObjectsToHide.Length; i++)
			{
				gameObjectsToHide[i].SetActive(false);
			}
		}
	}
}
