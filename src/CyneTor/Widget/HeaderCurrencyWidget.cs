/*
 * Shows one currency in the header. The first SetCurrencyTile creates the inner CurrencyWidget as
 * the first child, and later calls reuse it. The plus icon appears only when a cap is given, since
 * the default int.MaxValue means uncapped. UpdateCurrencyAmount needs SetCurrencyTile to have run
 * first, or the inner widget does not exist yet.
 */
using UnityEngine;
using CyneTor.Type;
using CyneTor.Tool;
using UnityEngine.UI;

namespace CyneTor.Widget
{
	public class HeaderCurrencyWidget : MonoBehaviour
	{
		[SerializeField]
		private CurrencyWidget _currencyWidgetPrefab;
		
		[SerializeField]
		private Image _plusIcon;
		
		private uint _currencyID;
		public uint currencyID
		{
			get { return _currencyID; }
		}
		
		private CurrencyWidget _currencyWidget;

		public SF_BasicButton button;
		
		public void SetCurrencyTile(uint id, Sprite icon, int amount, int cap = int.MaxValue)
		{
			if(_currencyWidget == null)
			{
				_currencyWidget = Instantiate(_currencyWidgetPrefab);
				_currencyWidget.transform.SetParent(this.transform);
				_currencyWidget.transform.SetAsFirstSibling();
				_currencyWidget.transform.GetComponent<RectTransform>().localScale = Vector3.one;
			}
			
			_plusIcon.gameObject.SetActive(cap != int.MaxValue);

			_currencyID = id;

			_currencyWidget.SetCurrencyTile(icon, amount, cap);
		}
		
		public void UpdateCurrencyAmount(int amount, int cap)
		{
			_currencyWidget.UpdateCurrencyAmount(amount, cap);
		}
	}
}
