/*
 * Builds and runs a popup where the player picks soldier filters by role, sub-role, faction and
 * expertise, plus an unlocked-only checkbox, and sees a live count of matching soldiers. Tiles are
 * created once after initialization from the soldier model's layer id lists. Each time the popup
 * refreshes, the player's saved filter ids are put back onto those tiles. Every tile or checkbox
 * change rebuilds the list of selected ids and asks FilterSoldierHelper for the count. The valid
 * button dispatches that list and the checkbox state as a collection filter event, then closes the
 * popup.
 */
using ZalroZa;
using ValmetecLang.Model;
using ValmetecLang.Service;
using Valmetec.View;
using RenleTia;
using Valmetec.Event;
using CyneTor.Widget;
using CyneTor.Event;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Model;
using CyneTor.Type;
using System.Text;
using CyneTor.Tool;
using CyneTor.Helper;

namespace CyneTor.View
{
	public class SoldierFilterPopupView : AbstractView
	{
		[SerializeField] ControlledByViewPopup _popup;
		[Header("Commons"), SerializeField] CustomText _resultCount;
		[SerializeField] CheckBoxWidget _unlockedOnlyCheckboxWidget;
		[SerializeField] SF_StandardButton _validButton;
		[SerializeField] SF_StandardButton _deselectAllButton;

		[SerializeField] SoldierFilterTileWidget _filterTileprefab;
		[SerializeField] SoldierFilterTileBasicWidget _filterTileBasicPrefab;
		[SerializeField] RectTransform _filterContent;

		/// <summary>
		/// Role tiles already sit in the scene and are not instantiated. InitTiles fills them by
		/// position, so this array needs at least as many entries as the model has role layer ids.
		/// </summary>
		[Header("Roles"), SerializeField] SoldierFilterTileRoleWidget[] _filterRoles;

		[Header("Factions"), SerializeField] Transform _factionTilesParent;
		[Header("Expertises"), SerializeField] Transform _expertiseTilesParent;

		/// <summary>
		/// InitTiles fills these, sized to the model's faction and expertise id counts.
		/// ComputeFilter and DeselectAll walk them.
		/// </summary>
		SoldierFilterTileWidget[] _filterFactions;
		SoldierFilterTileBasicWidget[] _filterExpertises;

		StringBuilder _stringBuilder = new StringBuilder();

		LoadAssetService _loadAssetService;
		LangService _langService;
		SoldiersModel _soldiersModel;
		PlayerModel _playerModel;

		/// <summary>
		/// ComputeFilter rebuilds this list of selected layer ids on each change, and the valid
		/// button sends it in its event.
		/// </summary>
		List<uint> _resultList = new List<uint>();
		/// <summary>
		/// Maps a sub-role, faction or expertise layer id to its tile so saved ids can become
		/// selections again. Role ids themselves are not stored here.
		/// </summary>
		Dictionary<uint, SoldierFilterTileBasicWidget> _layerIdsToFilterWidget = new Dictionary<uint, SoldierFilterTileBasicWidget>();

		public override void Initialize()
		{
			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);
			_langService = AbstractContextAccessor.GetService<LangService>(this);

			_soldiersModel = WaitModel<SoldiersModel>();
			_playerModel = WaitModel<PlayerModel>();

			WaitModel<LangModel>();
		}

		public override void InitializationComplete()
		{
			_popup.onRefresh.Bind(RefreshAll);
			_unlockedOnlyCheckboxWidget.onButtonClicked.Bind(FilterChangedHandler);

			// Tiles are built only once here. RefreshAll, bound above, only re-selects them.
			InitTiles();

			_validButton.InitButton();
			_validButton.SetState(0, _langService.GetText(_langService.LoadFileFromName("UI/Generic"),"VALID").ToUpper(), OnValidButtonClicked);
			_deselectAllButton.InitButton();
			_deselectAllButton.SetState(0, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "DESELECT_ALL").ToUpper(), OnDeselectAllButtonClicked);
			_filterContent.anchoredPosition = Vector2.zero;
		}

		void InitTiles()
		{
			_filterFactions = new SoldierFilterTileWidget[_soldiersModel.factionLayerIds.Count];
			_filterExpertises = new SoldierFilterTileBasicWidget[_soldiersModel.expertiseLayerIds.Count];

			int lenght = 0;
			SoldierFilterTileWidget filterTile = null;
			SoldierFilterTileBasicWidget filterTileBasic = null;
			SoldierLayerConfig layerConfig = null;
			// Maps a role id to its role tile. The sub-role loop uses it to find each parent tile,
			// so the role loop must run first.
			Dictionary<uint, SoldierFilterTileRoleWidget> roleIdMassonCombinaison = new Dictionary<uint, SoldierFilterTileRoleWidget>();

			lenght = _soldiersModel.roleLayerIds.Count;
			for(int i = 0; i < lenght; i++)
			{
				layerConfig = _soldiersModel.layerConfigs[_soldiersModel.roleLayerIds[i]];

				_filterRoles[i].InitRole(layerConfig.id, _loadAssetService.LoadSpriteAsset(layerConfig.icon), layerConfig.name);
				_filterRoles[i].onFilterClicked.Bind(FilterChangedHandler);
				roleIdMassonCombinaison[layerConfig.id] = _filterRoles[i];
			}

			lenght = _soldiersModel.subRoleLayerIds.Count;
			for(int i = 0; i < lenght; i++)
			{
				layerConfig = _soldiersModel.layerConfigs[_soldiersModel.subRoleLayerIds[i]];
				// Each sub-role is attached to its parent role's tile through subRoleIDToRoleID,
				// and the tile returned by InitSubRole is kept for re-selection. A sub-role whose
				// parent is not a listed role makes the lookup throw.
				_layerIdsToFilterWidget[layerConfig.id] = roleIdMassonCombinaison[_soldiersModel.subRoleIDToRoleID[layerConfig.id]].InitSubRole(layerConfig.id, layerConfig.name);
			}

			lenght = _soldiersModel.factionLayerIds.Count;
			for (int i = 0; i < lenght; i++)
			{
				layerConfig = _soldiersModel.layerConfigs[_soldiersModel.factionLayerIds[i]];
				filterTile = GameObject.Instantiate(_filterTileprefab).GetComponent<SoldierFilterTileWidget>();

				filterTile.gameObject.transform.SetParent(_factionTilesParent);
				// Scale is reset after reparenting so the tile keeps a scale of one under its
				// parent.
				filterTile.transform.localScale = Vector2.one;
				filterTile.Init(layerConfig.id, layerConfig.name, _loadAssetService.LoadSpriteAsset(layerConfig.icon));

				_filterFactions[i] = filterTile;
				_filterFactions[i].onFilterClicked.Bind(FilterChangedHandler);
				_layerIdsToFilterWidget[layerConfig.id] = filterTile;
			}

			lenght = _soldiersModel.expertiseLayerIds.Count;
			for(int i = 0; i < lenght; i++)
			{
				layerConfig = _soldiersModel.layerConfigs[_soldiersModel.expertiseLayerIds[i]];
				filterTileBasic = GameObject.Instantiate(_filterTileBasicPrefab).GetComponent<SoldierFilterTileBasicWidget>();

				filterTileBasic.gameObject.transform.SetParent(_expertiseTilesParent);
				filterTileBasic.transform.localScale = Vector2.one;
				filterTileBasic.Init(layerConfig.id, layerConfig.name);

				_filterExpertises[i] = filterTileBasic;
				_filterExpertises[i].onFilterClicked.Bind(FilterChangedHandler);
				_layerIdsToFilterWidget[layerConfig.id] = filterTileBasic;
			}
		}

		void InitActualFilterSet()
		{
			// Clears everything first, so tiles selected in an earlier opening but absent from the
			// saved list do not stay selected.
			DeselectAll();

			SoldierFilterTileBasicWidget filter = null;

			// A null saved list counts as empty and leaves every tile cleared. Each saved id must
			// be a key in _layerIdsToFilterWidget, or the lookup throws.
			int lenght = _playerModel.soldierCollectionFilterLayerIds != null ? _playerModel.soldierCollectionFilterLayerIds.Count : 0;
			for(int i = 0; i < lenght; i++)
			{
				_layerIdsToFilterWidget[_playerModel.soldierCollectionFilterLayerIds[i]].SetSelection(true);
			}

			// Role tiles update their own status after their sub-role tiles have been set.
			for(int i = 0; i < _filterRoles.Length; i++)
			{
				_filterRoles[i].RefreshRoleStatus();
			}

			_unlockedOnlyCheckboxWidget.SetCheckBox(_playerModel.soldierCollectionFilterLock);
		}

		void ComputeFilter()
		{
			// Each role tile gives two values (indexes 0 and 1), and each faction and expertise
			// tile gives one. Zero adds nothing. Example: role values 4 and 0, one faction at 9
			// and no expertise give [4, 9], in the order roles, factions, expertises.
			_resultList.Clear();

			for(int i = 0; i < _filterRoles.Length; i++)
			{
				if (_filterRoles[i].GetFilterValue(0) != 0)
				{
					_resultList.Add(_filterRoles[i].GetFilterValue(0));
				}

				if (_filterRoles[i].GetFilterValue(1) != 0)
				{
					_resultList.Add(_filterRoles[i].GetFilterValue(1));
				}
			}

			for(int i = 0; i < _filterFactions.Length; i++)
			{
				if(_filterFactions[i].GetFilterValue() != 0)
				{
					_resultList.Add(_filterFactions[i].GetFilterValue());
				}
			}

			for(int i = 0; i < _filterExpertises.Length; i++)
			{
				if(_filterExpertises[i].GetFilterValue() != 0)
				{
					_resultList.Add(_filterExpertises[i].GetFilterValue());
				}
			}
		}

		void DeselectAll()
		{
			for(int i = 0; i < _filterRoles.Length; i++)
			{
				_filterRoles[i].SetRoleFilter(false, false);
			}

			for(int i = 0; i < _filterFactions.Length; i++)
			{
				_filterFactions[i].SetSelection(false);
			}

			for(int i = 0; i < _filterExpertises.Length; i++)
			{
				_filterExpertises[i].SetSelection(false);
			}
			
			_unlockedOnlyCheckboxWidget.SetCheckBox(false);
		}

		void RefreshAll()
		{
			// Order matters: the saved selection is restored before the count is computed from the
			// tiles, and then the content returns to the start.
			InitActualFilterSet();

			FilterChangedHandler(true);

			_filterContent.localPosition = Vector2.zero;
		}

		/// <summary>
		/// Example: 12 gives "12 " followed by the localized SOLDIERS text, all upper-cased, in
		/// blue. A count of 0 is shown in red.
		/// </summary>
		void RefreshNbSoldierFeedback(int nbSoldier)
		{
			_stringBuilder.Length = 0;
			_stringBuilder.Append(nbSoldier);
			_stringBuilder.Append(" ");
			_stringBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIERS"));

			_resultCount.text = _stringBuilder.ToString().ToUpper();

			if(nbSoldier > 0)
			{
				_resultCount.color = CustomColorHelper.ACTIVE_BLUE;
			}
			else
			{
				_resultCount.color = CustomColorHelper.ALERT_RED;
			}
		}

		/// <summary>
		/// Every tile and the checkbox share this handler. The bool argument is not read.
		/// </summary>
		void FilterChangedHandler(bool a)
		{
			ComputeFilter();
			RefreshNbSoldierFeedback(FilterSoldierHelper.GetSoldierCountByFilters(_resultList, _unlockedOnlyCheckboxWidget.isChecked, _soldiersModel, _playerModel));
		}

		void OnValidButtonClicked(int a)
		{
			// The current selection and checkbox state are sent together, then the popup closes.
			Dispatcher.Dispatch(new FilterPlayerSoldiersEvent(FilterPlayerSoldiersEvent.FILTER_COLLECTION, _resultList, _unlockedOnlyCheckboxWidget.isChecked));
			_popup.ClosePopup(0);
		}

		void OnDeselectAllButtonClicked(int a)
		{
			// Clearing the tiles alone does not update the count, so the handler is called right
			// after.
			DeselectAll();
			FilterChangedHandler(true);
		}
	}
}
