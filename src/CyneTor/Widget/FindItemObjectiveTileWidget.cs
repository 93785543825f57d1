/*
 * Shows one find-item objective with a Go button built at runtime. InitObjectiveFindItemTile must
 * run once before use, because it creates the button and binds OnGoButtonClick to it.
 * SetObjectiveFindItemTile can then be called again to reuse the tile for another objective. A
 * click raises onGoButtonClicked with the most recently set objective index.
 */
using UnityEngine;
using CyneTor.Type;
using CyneTor.Widget;
using CyneTor.Tool;
using UnityEngine.UI;
using Signal;
using CyneTor.Helper;

namespace CyneTor.Widget
{
	public class FindItemObjectiveTileWidget : MonoBehaviour
	{
		[SerializeField]
		private SF_StandardButton _standardButtonPrefab;
		
		[SerializeField]
		private CustomText _title;
		
		[SerializeField]
		private RectTransform _goButtonParent;

		[SerializeField]
		private Image _background;

		private int _objectiveIndex;

		private SF_StandardButton _goButton;
		public SF_StandardButton goButton
		{
			get { return _goButton; }
		}
		
		private Signal<int> _onGoButtonClicked = new Signal<int>();
		public Signal<int> onGoButtonClicked
		{
			get { return _onGoButtonClicked; }
		}

		public void InitObjectiveFindItemTile(string goKeyword)
		{
			
			_goButton = Instantiate(_standardButtonPrefab, _goButtonParent.transform, true).GetComponent<SF_StandardButton>();
			_goButton.transform.SetParent(_goButtonParent.transform);
			_goButton.transform.localScale = Vector3.one;
			_goButton.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			// Keeps only the height: a size of (160, 60) becomes (0, 60), so the width follows the
			// anchors of the parent.
			_goButton.transform.GetComponent<RectTransform>().sizeDelta = Vector2.up * _goButton.transform.GetComponent<RectTransform>().sizeDelta.y;
			_goButton.InitButton();
			
			_goButton.SetState((int)SF_StandardButton.UI_STATE.STANDARD, goKeyword, OnGoButtonClick);
		}

		public void SetObjectiveFindItemTile(int objectiveIndex, string title)
		{
			_objectiveIndex = objectiveIndex;
			
			_title.text = title;
			
			_background.color = CustomColorHelper.TILE_LIGHTER;
		}	

		/// <summary>
		/// The button's argument is ignored; the index comes from _objectiveIndex.
		/// </summary>
		private void OnGoButtonClick(int a)
		{
			_onGoButtonClicked.Execute(_objectiveIndex);
		}

	}
}
