/*
 * Lists stat rows under a titled header, keyed by stat id. AddRow creates and labels a row, and
 * RefreshRow updates its value text later.
 */
using UnityEngine;
using CyneTor.Tool;
using CyneTor.Widget;
using CyneTor.Type;
using CyneTor.Helper;
using System.Collections.Generic;

namespace CyneTor.Widget
{
	public class InfoSheetStatListWidget : MonoBehaviour
	{
		[SerializeField]
		private InfoSheetStatRowWidget _statRowPrefab;
		
		[SerializeField]
		private CustomText _parentStatRow;
		
		private Dictionary<int, InfoSheetStatRowWidget> _statIdToStatRows = new Dictionary<int, InfoSheetStatRowWidget>();
	
		public void InitStatList(string parentTitle)
		{
			_parentStatRow.text = parentTitle;
			_parentStatRow.color = CustomColorHelper.ACTIVE_BLUE;
		}
		
		/// <summary>
		/// A repeated statId replaces the dictionary entry, but the earlier row object stays in the
		/// hierarchy.
		/// </summary>
		public void AddRow(int statId, string name, int value, string description)
		{
			_statIdToStatRows[statId] = Instantiate(_statRowPrefab).GetComponent<InfoSheetStatRowWidget>();
			_statIdToStatRows[statId].transform.SetParent(transform);
			_statIdToStatRows[statId].transform.localScale = Vector3.one;
			_statIdToStatRows[statId].SetConfig(name, description);
		}
		
		/// <summary>
		/// An unknown statId throws KeyNotFoundException, so check with ContainRow first.
		/// </summary>
		public void RefreshRow(int statId, string value)
		{
			_statIdToStatRows[statId].SetValue(value);
		}
		
		public bool ContainRow(int statId)
		{
			return _statIdToStatRows.ContainsKey(statId);
		}
	}
}
