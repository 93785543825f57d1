/*
 * Fills a soldier info sheet popup for the player's selected soldier, with biography, abilities
 * and statistics sections and a three-tab panel. Setup after initialization runs once: it builds
 * stat description assets, labels the radial chart parts and sets each ability widget's
 * unlock-level text. Each popup refresh, or any change of the selected soldier, reloads that
 * soldier's config and progression and then redraws the header, bio, abilities and stats from
 * them. Stat list and anchor widgets are created per parent stat on first need and reused later.
 * The last tab switched to is remembered so a soldier change reopens it.
 */
using ZalroZa;
using ValmetecLang.Model;
using ValmetecLang.Service;
using Valmetec.View;
using RenleTia;
using System;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Widget;
using CyneTor.Model;
using CyneTor.Type;
using System.Text;
using CyneTor.Tool;
using CyneTor.Helper;
using System.Collections.Generic;
using CyneTor.Enum;

namespace CyneTor.View
{
	public class SoldierInfoSheetPopupView : AbstractView
	{
		[SerializeField] SoldierInfoSheetPopup _popup;

		[SerializeField] CustomText _titleText;
		[SerializeField] CustomText _subRoleText;
		[SerializeField] CustomText _expertiseText;

		[SerializeField] Image _roleImage;
		[SerializeField] Image _factionImage;
		[SerializeField] Image _soldierPortrait;

		[SerializeField] RadialChartWidget _radialChart;
		[SerializeField] TabPanelWidget _tabPanel;

		[Header("BIO"), Space(5), SerializeField] CustomText _factionName;
		[SerializeField] CustomText _soldierRealName;
		[SerializeField] CustomText _nationality;
		[SerializeField] CustomText _gender;
		[SerializeField] CustomText _age;
		[SerializeField] CustomText _height;
		[SerializeField] CustomText _weight;
		[SerializeField] CustomText _soldierBio;
		[SerializeField] CustomText _biographyTitle;
		[SerializeField] Image _bioFactionImage;
		[SerializeField] Image _countryFlag;
		[SerializeField] GameObject _descriptionTitleParent;

		[Header("ABILITIES"), Space(5), SerializeField] SoldierInfoSheetAbilityWidget _activeAbilityWidget;
		[SerializeField] SoldierInfoSheetAbilityWidget _passiveAbilityWidget;
		[SerializeField] SoldierInfoSheetAbilityWidget _leaderAbilityWidget;

		[Header("STATISTICS"), Space(5), SerializeField] InfoSheetStatListWidget _statListPrefab;
		[SerializeField] InfoSheetStatAnkerWidget _statAnkerPrefab;
		[SerializeField] ScrollRect _scrollStat;
		[SerializeField] RectTransform _ankerParent;
		/// <summary>
		/// Reused vector for MoveStatList. Only its y is ever set, so x and z stay zero.
		/// </summary>
		Vector3 _newStatContentPosition = Vector3.zero;
		/// <summary>
		/// Keyed by parent stat id: one list widget and one anchor per parent. RefreshStats creates
		/// them on first use and keeps them for later soldiers.
		/// </summary>
		Dictionary<int, InfoSheetStatListWidget> _parentStatToStatList = new Dictionary<int, InfoSheetStatListWidget>();
		Dictionary<int, InfoSheetStatAnkerWidget> _ankers = new Dictionary<int, InfoSheetStatAnkerWidget>();
		/// <summary>
		/// Built once from the model's stat descriptions. RefreshStats looks up both parent and
		/// child stat ids here, so each must have an entry.
		/// </summary>
		Dictionary<int, StatDescriptionAsset> _statIdToStatDescriptionAsset = new Dictionary<int, StatDescriptionAsset>();

		SoldierConfig _currentSoldierConfig;
		SoldierProgression _currentSoldierProgress;
		/// <summary>
		/// Last tab reported by the tab panel. It is reused when the selected soldier changes.
		/// </summary>
		int _currentTabOpen;

		LangService _langService;
		LoadAssetService _loadAssetService;
		UnlockableModel _unlockableModel;
		SoldiersModel _soldiersModel;
		PlayerModel _playerModel;
		ConstantModel _constantModel;

		StringBuilder _stringbuilder = new StringBuilder();

		public enum AbilityType
		{
			ACTIVE,
			PASSIVE,
			LEADER,
			TRAIT
		}

		public override void Initialize()
		{
			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);
			_langService = AbstractContextAccessor.GetService<LangService>(this);

			_soldiersModel = WaitModel<SoldiersModel>();
			_playerModel = WaitModel<PlayerModel>();
			_constantModel = WaitModel<ConstantModel>();
			_unlockableModel = WaitModel<UnlockableModel>();

			WaitModel<LangModel>();

			_factionImage.color = CustomColorHelper.TILE_WHITE;
		}
	
		public override void InitializationComplete()
		{
			_popup.onRefresh.Bind(RefreshAll);
			// A change of selected soldier redraws the whole sheet on the tab last opened.
			_playerModel.currentSoldierChanged.Bind(SelectedSoldierChangedHandler);

			_tabPanel.InitTabs();
			_tabPanel.SetTab(0, null);
			_tabPanel.SetTab(1, null);
			_tabPanel.SetTab(2, null);
			_tabPanel.onTabSwitched.Bind(SwitchTabHandler);

			// Icons are loaded once here, so each refresh only reads from this map.
			foreach(KeyValuePair<int, StatDescripton> kvp in _soldiersModel.statIdToStatDescription)
			{
				_statIdToStatDescriptionAsset[kvp.Key] = new StatDescriptionAsset() { name = kvp.Value.nameKey, description = kvp.Value.descriptionKey, icon = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, kvp.Value.iconPath, AssetType.SPRITE) as Sprite };
			}

			_radialChart.Init();

			// Chart parts are labeled in the enumeration order of overviewConfigs. RefreshCommon
			// fills values by position from each soldier's overviewValues, so both must enumerate
			// in matching order.
			int i = 0;
			foreach(KeyValuePair<uint, SoldierOverviewConfig> kvp in _soldiersModel.overviewConfigs)
			{
				_radialChart.SetPart(i, kvp.Value.name.ToUpper());
				i++;
			}

			_stringbuilder.Length = 0;
			// The {:SoldierRank} placeholder becomes the unlock level from the unlockable model.
			// For example, a level of 5 replaces it with "5" before the text is upper-cased. The
			// builder is cleared before each of the three texts.
			_stringbuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "UNLOCKED_AT_LVL"));
			_stringbuilder.Replace("{:SoldierRank}", _unlockableModel.unlockableTypeToUnlockableConfigs[UnlockableTypeEnum.ABILITY_ACTIVE_ONE].value.ToString());
			_activeAbilityWidget.Init(_stringbuilder.ToString().ToUpper());

			_stringbuilder.Length = 0;
			_stringbuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "UNLOCKED_AT_LVL"));
			_stringbuilder.Replace("{:SoldierRank}", _unlockableModel.unlockableTypeToUnlockableConfigs[UnlockableTypeEnum.ABILITY_PASSIVE_ONE].value.ToString());
			_passiveAbilityWidget.Init(_stringbuilder.ToString().ToUpper());

			_stringbuilder.Length = 0;
			_stringbuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "UNLOCKED_AT_LVL"));
			_stringbuilder.Replace("{:SoldierRank}", _unlockableModel.unlockableTypeToUnlockableConfigs[UnlockableTypeEnum.ABILITY_LEADER_ONE].value.ToString());
			_leaderAbilityWidget.Init(_stringbuilder.ToString().ToUpper());
		}

		void RefreshAll(int InitialTab)
		{
			// Config and progression must be set first, because every Refresh method below reads
			// them. The selected id must be in soldierIdToSoldierProgression, or the lookup
			// throws.
			_currentSoldierConfig = _soldiersModel.GetSoldierConfigById(_playerModel.selectedSoldierId);
			_currentSoldierProgress = _playerModel.soldierIdToSoldierProgression[_playerModel.selectedSoldierId];

			_tabPanel.SwitchTab(InitialTab);

			RefreshCommon();
			RefreshBio();
			RefreshAbilities();
			RefreshStats();
		}

		void RefreshCommon()
		{
			_titleText.text = _currentSoldierConfig.fullName.ToUpper();
			_subRoleText.text = _soldiersModel.GetSoldierSubRole(_currentSoldierConfig.id).name.ToUpper();
			_expertiseText.text = _soldiersModel.GetSoldierExpertise(_currentSoldierConfig.id).name.ToUpper();

			_roleImage.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldiersModel.GetSoldierRole(_currentSoldierConfig.id).icon, AssetType.SPRITE) as Sprite;
			_factionImage.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldiersModel.GetSoldierFaction(_currentSoldierConfig.id).icon, AssetType.SPRITE) as Sprite;
			_soldierPortrait.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _currentSoldierConfig.portraitLarge, AssetType.SPRITE) as Sprite;

			_expertiseText.color = CustomColorHelper.ACTIVE_BLUE;

			// Each value is divided by the SOLDIER_OVERVIEW_MAX constant and sent to the chart
			// part at the same position.
			int i = 0;
			foreach(KeyValuePair<uint, int> kvp in _currentSoldierConfig.overviewValues)
			{
				_radialChart.RefreshPart(i, kvp.Value / _constantModel.idToConstant[ConstantIdHelper.SOLDIER_OVERVIEW_MAX]);
				i++;
			}
		}

		void RefreshAbilities()
		{
			// The active ability uses abilityConfigs[0]. Its first argument is true when the
			// soldier is not unlocked. The third is true once rank reaches the ABILITY_ACTIVE_ONE
			// unlock level.
			_activeAbilityWidget.SetAbilityData(!_currentSoldierProgress.unlocked, _currentSoldierConfig.abilityConfigs[0].name, (_currentSoldierProgress.rank >= _unlockableModel.unlockableTypeToUnlockableConfigs[UnlockableTypeEnum.ABILITY_ACTIVE_ONE].value), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _currentSoldierConfig.abilityConfigs[0].spritePath, AssetType.SPRITE) as Sprite, _currentSoldierConfig.abilityConfigs[0].description, _currentSoldierConfig.abilityConfigs[0].color);
			// The passive ability uses abilityConfigs[1]. Its first argument is also true when the
			// player lacks the ABILITY_PASSIVE_ONE unlockable for this soldier.
			_passiveAbilityWidget.SetAbilityData(!_currentSoldierProgress.unlocked || !_playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_PASSIVE_ONE, _currentSoldierProgress.soldierId), _currentSoldierConfig.abilityConfigs[1].name, (_currentSoldierProgress.rank >= _unlockableModel.unlockableTypeToUnlockableConfigs[UnlockableTypeEnum.ABILITY_PASSIVE_ONE].value), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _currentSoldierConfig.abilityConfigs[1].spritePath, AssetType.SPRITE) as Sprite, _currentSoldierConfig.abilityConfigs[1].description, _currentSoldierConfig.abilityConfigs[1].color);

			// Only leaders get the leader slot, filled from traits[1] with a fixed white color.
			// For other soldiers the widget is hidden.
			if (_currentSoldierConfig.isLeader)
			{
				HideLeaderAbility(true);
				_leaderAbilityWidget.SetAbilityData(!_currentSoldierProgress.unlocked || !_playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_LEADER_ONE, _currentSoldierProgress.soldierId), _currentSoldierConfig.traits[1].name, (_currentSoldierProgress.rank >= _unlockableModel.unlockableTypeToUnlockableConfigs[UnlockableTypeEnum.ABILITY_LEADER_ONE].value), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _currentSoldierConfig.traits[1].icon, AssetType.SPRITE) as Sprite, _currentSoldierConfig.traits[1].description, CustomColorHelper.PUR_WHITE);
			}
			else
			{
				HideLeaderAbility(false);
			}
		}

		/// <summary>
		/// Passing true shows the widget, because Hide receives the negation: true leads to
		/// Hide(false).
		/// </summary>
		public void HideLeaderAbility(bool isLeader)
		{
			_leaderAbilityWidget.Hide(!isLeader);
		}

		public void RefreshStats()
		{
			// Values come from the player's calculated stats for this soldier, not from the
			// config.
			Stat soldierStat = _playerModel.soldierIdToCalculatedStat[_currentSoldierConfig.id];

			// Each entry maps a child stat to its parent. The parent gets one list and one anchor,
			// and the child gets one row in that list.
			foreach(KeyValuePair<int, int> kvp in Stat.BATTLE_STAT_ID_TO_PARENT_STAT_ID)
			{
				if (!_parentStatToStatList.ContainsKey(kvp.Value))
				{
					_parentStatToStatList[kvp.Value] = GameObject.Instantiate(_statListPrefab).GetComponent<InfoSheetStatListWidget>();
					_parentStatToStatList[kvp.Value].transform.SetParent(_scrollStat.content);
					_parentStatToStatList[kvp.Value].transform.localScale = Vector3.one;
					_parentStatToStatList[kvp.Value].InitStatList(_statIdToStatDescriptionAsset[kvp.Value].name.ToUpper());

					_ankers[kvp.Value] = GameObject.Instantiate(_statAnkerPrefab).GetComponent<InfoSheetStatAnkerWidget>();
					_ankers[kvp.Value].transform.SetParent(_ankerParent);
					_ankers[kvp.Value].transform.localScale = Vector3.one;
					_ankers[kvp.Value].SetConfig(_statIdToStatDescriptionAsset[kvp.Value].name.ToUpper());
					// Clicking an anchor scrolls to that list's position as a positive whole
					// number: a list at y -240.6 moves the content to 240. The position is read at
					// click time, not when the listener is added.
					_ankers[kvp.Value].button.onClick.AddListener((int _) => { MoveStatList(Mathf.Abs(Mathf.RoundToInt(_parentStatToStatList[kvp.Value].transform.localPosition.y))); });

				}

				// The anchor shows the parent stat's own value, rounded to the nearest whole
				// number.
				_ankers[kvp.Value].SetValue(Mathf.RoundToInt(soldierStat.stats[kvp.Value]));

				// A row is added once per child stat. Later refreshes only update its text.
				if(!_parentStatToStatList[kvp.Value].ContainRow(kvp.Key))
				{
					_parentStatToStatList[kvp.Value].AddRow(kvp.Key, _statIdToStatDescriptionAsset[kvp.Key].name, (int)soldierStat.stats[kvp.Key], _statIdToStatDescriptionAsset[kvp.Key].description);
				}
				
				// Formatting depends on whether the stat is a percentage and on its decimal count.
				// STAT_ID_TO_DECIMAL needs an entry for every child stat, or the lookup throws.
				_parentStatToStatList[kvp.Value].RefreshRow(kvp.Key, StringFormatHelper.ToStatFormat(soldierStat.stats[kvp.Key], Stat.PERCENTAGE_STAT_IDS.Contains(kvp.Key), Stat.STAT_ID_TO_DECIMAL[kvp.Key]));
			}

			// The stat content goes back to the top after every refresh.
			MoveStatList(0);
		}

		public void MoveStatList(int newYPosition)
		{
			_newStatContentPosition.y = newYPosition;
			_scrollStat.content.localPosition = _newStatContentPosition;
		}

		public void RefreshBio()
		{
			_bioFactionImage.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldiersModel.GetSoldierFaction(_currentSoldierConfig.id).icon, AssetType.SPRITE) as Sprite;
			_factionName.text = _soldiersModel.GetSoldierFaction(_currentSoldierConfig.id).name.ToUpper();
			_soldierRealName.text = _currentSoldierConfig.bioName.ToUpper();
			_countryFlag.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _currentSoldierConfig.nationFlag, AssetType.SPRITE) as Sprite;
			_nationality.text = _currentSoldierConfig.nationality.ToUpper();
			// The gender text is the name of the layer config under the soldier's genderId.
			_gender.text = _soldiersModel.layerConfigs[_currentSoldierConfig.genderId].name.ToUpper();
			_age.text = _currentSoldierConfig.age.ToString();
			_height.text = _currentSoldierConfig.height;
			_weight.text = _currentSoldierConfig.weight;
			_biographyTitle.color = CustomColorHelper.ACTIVE_BLUE;

			// Every CustomText under the description title parent gets the blue tint, however many
			// there are.
			foreach(CustomText text in _descriptionTitleParent.GetComponentsInChildren<CustomText>())
			{
				text.color = CustomColorHelper.ACTIVE_BLUE;
			}

			// The bio container is moved back to the origin, so a new bio starts at its top and
			// does not keep the previous offset.
			_soldierBio.transform.parent.localPosition = Vector3.zero;			
			_soldierBio.text = _currentSoldierConfig.bio;
		}

		void SelectedSoldierChangedHandler(uint a)
		{
			RefreshAll(_currentTabOpen);
		}

		void SwitchTabHandler(int tabNumber)
		{
			_currentTabOpen = tabNumber;
		}
	}
}
