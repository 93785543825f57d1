/*
 * Shows one PVE mission that can yield a searched item. InitPVEFindItemTile must run once first.
 * It creates the objective widget and the fight and clear buttons, and it sets up the reward pool.
 * SetPVEFindItemTile then fills in the mission data and may be called again to reuse the tile.
 * UnlockTile swaps the core panel for a lock filter. Both buttons report the stored mission id
 * through their own signals, so listeners never see the raw button argument.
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
	public class FindItemPVETileWidget : MonoBehaviour
	{
		[SerializeField]
		private SF_TitlePriceButton _priceButtonPrefab;

		[SerializeField]
		private MissionObjectiveWidget _missionObjectivePrefab;
		
		[SerializeField]
		private CustomText _missionName;
		
		[SerializeField]
		private CustomText _difficulty;
		
		[SerializeField]
		private Transform _missionObjectiveParent;
		
		[SerializeField]
		private Transform _clearButtonParent;
		
		[SerializeField]
		private Transform _fightButtonParent;

		[SerializeField]
		private GameObject _lockFilter;

		[SerializeField]
		private GameObject _corePanel;
		
		[SerializeField]
		private ItemPoolWidget _rewardPool;

		[SerializeField]
		private Image _background;

		private uint _missionId;

		private MissionObjectiveWidget _missionObjectives;

		private SF_TitlePriceButton _fightButton;
		public SF_TitlePriceButton fightButton
		{
			get { return _fightButton; }
		}
		
		private SF_TitlePriceButton _clearButton;
		public SF_TitlePriceButton clearButton
		{
			get { return _clearButton; }
		}

		public ItemPoolWidget rewardPool
		{
			get {return _rewardPool;}
		}
		
		private Signal<uint> _onFightButtonClicked = new Signal<uint>();
		public Signal<uint> onFightButtonClicked
		{
			get { return _onFightButtonClicked; }
		}
		
		private Signal<uint> _onClearButtonClicked = new Signal<uint>();
		public Signal<uint> onClearButtonClicked
		{
			get { return _onClearButtonClicked; }
		}

		public void InitPVEFindItemTile(string clearKeyword)
		{
			// Once the objective widget is parented, its zeroed min and max offsets stretch it
			// over the parent's rect.
			_missionObjectives = Instantiate(_missionObjectivePrefab).GetComponent<MissionObjectiveWidget>();			
			_missionObjectives.transform.SetParent(_missionObjectiveParent.transform);
			_missionObjectives.transform.localScale = Vector3.one;
			_missionObjectives.Init();
			_missionObjectives.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			_missionObjectives.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			
			
			// Parents the button while keeping world position, then reparents it and resets scale
			// and position. The button ends centred in its slot.
			_fightButton = Instantiate(_priceButtonPrefab, _fightButtonParent.transform, true).GetComponent<SF_TitlePriceButton>();
			_fightButton.transform.SetParent(_fightButtonParent.transform);
			_fightButton.transform.localScale = Vector3.one;
			_fightButton.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			// Keeps the prefab height and zeroes the width delta, so the button's width comes from
			// the parent's anchors.
			_fightButton.transform.GetComponent<RectTransform>().sizeDelta = Vector2.up * _fightButton.transform.GetComponent<RectTransform>().sizeDelta.y;
			_fightButton.InitButton();
			// The click handler goes in only with the ACTIVATE state. The LOCK call that follows
			// supplies just a label.
			_fightButton.SetState((int)SF_TitlePriceButton.UI_STATE.ACTIVATE, "", OnFightButtonClick);
			_fightButton.SetState((int)SF_TitlePriceButton.UI_STATE.LOCK, "");
			
			// The clear button is created without a parent and attached afterwards, so it too
			// needs the scale and position reset.
			_clearButton = Instantiate(_priceButtonPrefab).GetComponent<SF_TitlePriceButton>();
			_clearButton.transform.SetParent(_clearButtonParent.transform);
			_clearButton.transform.localScale = Vector3.one;
			_clearButton.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			_clearButton.transform.GetComponent<RectTransform>().sizeDelta = Vector2.up * _clearButton.transform.GetComponent<RectTransform>().sizeDelta.y;
			_clearButton.InitButton();
			_clearButton.SetState((int)SF_TitlePriceButton.UI_STATE.STANDARD, clearKeyword, OnClearButtonClick);
			_clearButton.SetState((int)SF_TitlePriceButton.UI_STATE.LOCK, clearKeyword);

			// Uses no dynamic alignment and keeps the default searched-item tile, which
			// SetSearchedReward relies on.
			_rewardPool.Init(false);
		}

		public void SetPVEFindItemTile(uint missionId, string missionName, bool isMissionHard, int objectives, string difficultyName, string fightButtonTitle)
		{
			_missionId = missionId;
			
			_missionName.text = missionName;

			_missionObjectives.SetObjective(objectives, false);
			_difficulty.text = difficultyName;
			
			// Hard missions get a red background and the others get the active tile colour.
			if (isMissionHard)
			{
				_background.color = CustomColorHelper.TILE_RED;
			}
			else
			{
				_background.color = CustomColorHelper.TILE_ACTIVATE;
			}
		}
		
		/// <summary>
		/// Locking shows the filter, hides the core panel and applies the lock colour. Unlocking
		/// does not restore the colour, so the background keeps whatever SetPVEFindItemTile or an
		/// earlier lock set.
		/// </summary>
		public void UnlockTile(bool isUnlocked)
		{
			_lockFilter.SetActive(!isUnlocked);
			_corePanel.SetActive(isUnlocked);
			
			if (!isUnlocked)
			{
				_background.color = CustomColorHelper.TILE_LOCK;
			}
		}

		/// <summary>
		/// An itemId of 0 hides the searched-item tile in the reward pool.
		/// </summary>
		public void SetSearchedReward(string title, Sprite icon, uint itemId, string completion)
		{
			_rewardPool.SetSearchedItemTile(title, icon, itemId, completion);
		}


		private void OnFightButtonClick(int a)
		{
			_onFightButtonClicked.Execute(_missionId);
		}
		
		private void OnClearButtonClick(int a)
		{
			_onClearButtonClicked.Execute(_missionId);
		}
	}
}
