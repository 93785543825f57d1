/*
 * Applies a locked or unlocked look to lists set in the inspector. When locked, graphics fade to
 * GameplayConfig.ALPHA_LEVEL_LOCKED, hide-objects are deactivated and show-objects are activated.
 * Unlocking restores full alpha and reverses both object lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CyneTor.Tool;
using CyneTor.Type;

namespace CyneTor.Widget
{
	public class LockWidget : MonoBehaviour
	{
		[SerializeField]
		protected List<Graphic> _graphicToDisable;
		
		[SerializeField]
		protected GameObject[] _objectToHide;
		
		[SerializeField]
		protected List<GameObject> _objectToShow;

		public List<Graphic> graphicToDisable
		{
			get { return _graphicToDisable; }
		}
		
		public List<GameObject> objectToShow
		{
			get { return _objectToShow; }
		}
		
		public void SetLockFeedback(bool isLocked)
		{
			DisableGraphics(isLocked);
			HideObjects(isLocked);
			ShowObjects(isLocked);
		}
		
		protected virtual void DisableGraphics(bool isLocked)
		{
			float alpha = isLocked ? GameplayConfig.ALPHA_LEVEL_LOCKED : 1f;
			for (int i = 0; i < _graphicToDisable.Count; i++)
			{
				// A duration of 0 applies the alpha at once, and ignoreTimeScale keeps it working
				// while the game is paused.
				_graphicToDisable[i].CrossFadeAlpha(alpha, 0f, true);
			}
		}
		
		private void HideObjects(bool isLocked)
		{
			for (int i = 0; i < _objectToHide.Length; i++)
			{
				_objectToHide[i].SetActive(!isLocked);
			}
		}
		
		private void ShowObjects(bool isLocked)
		{
			for (int i = 0; i < _objectToShow.Count; i++)
			{
				_objectToShow[i].SetActive(isLocked);
			}
		}
	}
}
