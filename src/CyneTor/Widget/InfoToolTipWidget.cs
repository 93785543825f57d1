/*
 * Shows a tooltip by activating _root with the uppercased title, description and count, and hides
 * it by deactivating _root. Both RectTransforms are public so callers can position and size the
 * tooltip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
	public class InfoToolTipWidget : MonoBehaviour
	{
		[SerializeField]
		private GameObject _root;
		
		[SerializeField]
		private Text _titleText;
		
		[SerializeField]
		private Text _descriptionText;
		
		[SerializeField]
		private Text _countText;
		
		public RectTransform rectTransform;
		public RectTransform contentRectTransform;

		public void SetInfoToolTip(string title, string description, string count)
		{
			_root.gameObject.SetActive(true);
			_titleText.text = title.ToUpper();
			_descriptionText.text = description.ToUpper();
			_countText.text = count.ToUpper();
		}
		
		public void Hide()
		{
			_root.gameObject.SetActive(false);
		}
	}
}
