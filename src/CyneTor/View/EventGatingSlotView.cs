/*
 * Shows the gating requirements of the selected event mission in a panel of title/info text slots,
 * an icon and a fallback no-gating text. InitializationComplete subscribes RefreshGatingSlots to
 * the event model's mission selection changes, and also runs it at once when a mission config is
 * already set. RefreshGatingSlots picks one of three layouts: the no-gating text when the mission
 * has no gating configs, one combined slot when the first two configs are both HARD, or one slot
 * per config otherwise. Condition wording comes from localized templates through
 * GetGatingConditionText. The application state decides some colors and whether bonus percentages
 * appear.
 */
using System.Collections.Generic;
using System.Text;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Text = UnityEngine.UI.Text;
using Image = UnityEngine.UI.Image;
using Transform = UnityEngine.Transform;
using RectTransform = UnityEngine.RectTransform;
using GameObject = UnityEngine.GameObject;
using SerializeField = UnityEngine.SerializeField;

using ZalroZa;
using Valmetec.Event;
using RenleTia;
using Valmetec.View;
using ValmetecLang.Service;
using ValmetecLang.Model;
using ValmetecHistory.Event;
using ValmetecHistory.Model;

using CyneTor.Type;
using CyneTor.Event;
using CyneTor.Widget;
using CyneTor.Model;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Service;
using CyneTor.Tool;
using Jalratix;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class EventGatingSlotView : AbstractView
    {
        #region Serialized fields
		[SerializeField] private Image _icon;
		[SerializeField] private List<CustomText> _gatingTitles;
		[SerializeField] private List<CustomText> _gatingInfos;
		[SerializeField] private CustomText _linkText;
		[SerializeField] private CustomText _noGatingText;
        #endregion
            
		private ApplicationStateHistoryModel _applicationStateHistoryModel;
		private LangService _langService;

		private SoldiersModel _soldiersModel;
		private ItemsModel _itemsModel;
        private EventModel _eventModel;
		/// <summary>
		/// Prefix put in front of the hard-gating info text, in both the combined layout and the
		/// per-slot layout.
		/// </summary>
		private readonly string _hardGatingCondition = "5x ";

		#region Initialization
        public EventGatingSlotView()
        {
			
        }

        public override void Initialize()
        {
			_applicationStateHistoryModel = (ApplicationStateHistoryModel)AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>((IContextAccessor)this);
			_langService = AbstractContextAccessor.GetService<LangService>((IContextAccessor)this);

			_soldiersModel = WaitModel<SoldiersModel>();
			_itemsModel = WaitModel<ItemsModel>();
            _eventModel = WaitModel<EventModel>();
            WaitModel<LangModel>();
        }

        public override void InitializationComplete()
        {
            // Binding first lets later selection changes redraw the panel; the direct call covers
            // a mission config that is already set at this point.
            _eventModel.missionSelectionChanged.Bind(RefreshGatingSlots);

            if(_eventModel.currentMissionConfig != null)
            {
                RefreshGatingSlots(_eventModel.currentMissionConfig.missionId);
            }
        }
#endregion

        /// <summary>
        /// Fills slot index with the upper-cased title and info, green when isBonus and red
        /// otherwise. It also hides the no-gating text, so filling a slot clears the fallback.
        /// </summary>
        public void SetEventGatingSlot(bool isBonus, string gatingTitle, string gatingInfo, int index)
		{
			_noGatingText.gameObject.SetActive(false);

            _gatingTitles[index].text = gatingTitle.ToUpper();
            _gatingTitles[index].color = isBonus ? CustomColorHelper.VALID_GREEN : CustomColorHelper.ALERT_RED;
            _gatingInfos[index].text = gatingInfo.ToUpper();
            _gatingInfos[index].color = isBonus ? CustomColorHelper.VALID_GREEN : CustomColorHelper.ALERT_RED;
        }

		public void SetGatingSlotActive(bool isActive, int index)
		{
			_gatingInfos[index].gameObject.SetActive(isActive);
			_gatingTitles[index].gameObject.SetActive(isActive);

			// The link text follows slot 1 only: it shows when slot 1 is activated and hides on
			// any other call, including activating slot 0.
			_linkText.gameObject.SetActive(index == 1 && isActive);
        }

        /// <summary>
        /// Turns every title/info pair and the link text on or off; the refresh paths call it with
        /// false to clear the previous mission's slots before filling new ones.
        /// </summary>
        public void SetAllGatingSlotActive(bool isActive)
        {
            for (int i = 0; i < _gatingInfos.Count; i++)
            {
                _gatingInfos[i].gameObject.SetActive(isActive);
                _gatingTitles[i].gameObject.SetActive(isActive);
                _linkText.gameObject.SetActive(isActive);
            }
        }

		public void SetIconActive(bool isBonus)
		{
			_icon.gameObject.SetActive(isBonus);
        }

        /// <summary>
        /// In EVENT_CHOICE state the no-gating text turns grey, and in EVENT_MISSION_CHOICE it
        /// takes the lighter tile color; in any other state its color is left as it was. The link,
        /// the icon and every slot are then hidden.
        /// </summary>
        public void SetNoGating()
		{
			_noGatingText.gameObject.SetActive(true);

			if(_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.EVENT_CHOICE)
			{
				_noGatingText.color = CustomColorHelper.DISABLE_GREY;
			}
			else if(_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.EVENT_MISSION_CHOICE)
			{
				_noGatingText.color = CustomColorHelper.TILE_LIGHTER;
			}

			_linkText.gameObject.SetActive(false);

			SetIconActive(false);

			SetAllGatingSlotActive(false);
		}

		public void RefreshGatingSlots(uint missionId)
		{
			EventMissionConfig missionConfig = _eventModel.idToMissionConfig[missionId];
			
			bool hasDoubleHardGating = false;
			bool hasBonusGating = false;

			if(missionConfig.gatingConfigs.Count == 0)
			{
				SetNoGating();
				return;
			}

			// Only the first two configs decide the combined layout. For example, [HARD, HARD,
			// SOFT] counts as double hard, while [HARD, SOFT, HARD] goes to the per-slot layout.
			if(missionConfig.gatingConfigs.Count >= 2)
			{
				hasDoubleHardGating = (missionConfig.gatingConfigs[0].type == GatingTypeEnum.HARD) && (missionConfig.gatingConfigs[1].type == GatingTypeEnum.HARD);
			}

			// The icon reflects a SOFT config anywhere in the list, whichever layout is chosen
			// below.
			for (int i = 0; i < missionConfig.gatingConfigs.Count; i++)
			{
				hasBonusGating |= (missionConfig.gatingConfigs[i].type == GatingTypeEnum.SOFT);
			}

			if (hasDoubleHardGating)
			{
				SetDoubleHardGating(missionConfig);
			}
			else
			{
				SetGating(missionConfig);
			}

			SetIconActive(hasBonusGating);
		}

		/// <summary>
		/// Joins the conditions of all configs, not only the first two, into slot 0 after the
		/// prefix, separated by KeywordHelper.AND. For RANK 3 and LEVEL 20 the info is "5x " + the
		/// rank text + AND + the level text, shown in red under the required-soldiers title.
		/// </summary>
		private void SetDoubleHardGating(EventMissionConfig missionConfig)
		{
			StringBuilder gatingInfoBuilder = new StringBuilder();

			SetAllGatingSlotActive(false);

			gatingInfoBuilder.Append(_hardGatingCondition);
            for(int i = 0; i < missionConfig.gatingConfigs.Count; i++)
            {
                if(i != 0)
                {
                    gatingInfoBuilder.Append(KeywordHelper.AND);
                }

                gatingInfoBuilder.Append(GetGatingConditionText(missionConfig.gatingConfigs[i]));
            }

            SetGatingSlotActive(true, 0);
            
			SetEventGatingSlot(false, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "GATING_REQUIRED_SOLDIERS"), gatingInfoBuilder.ToString(), 0);
		}

		/// <summary>
		/// Gives config i its own slot i, so the slot lists must hold at least as many entries as
		/// there are configs. Both builders are reused and are cleared at the top of each pass.
		/// </summary>
		private void SetGating(EventMissionConfig missionConfig)
		{
			bool isBonusGating = false;

			StringBuilder gatingTitleBuilder = new StringBuilder();
			StringBuilder gatingInfoBuilder = new StringBuilder();

			SetAllGatingSlotActive(false);
			
			for (int i = 0; i < missionConfig.gatingConfigs.Count; i++)
			{
				gatingTitleBuilder.Length = 0;
				gatingInfoBuilder.Length = 0;

				isBonusGating = missionConfig.gatingConfigs[i].type == GatingTypeEnum.SOFT;

				// Soft title: the soft-condition template with the condition text substituted.
				// Soft info: "+", then the bonus percent only in mission-choice state, a space and
				// the stat name key. With bonusStatPercent 10 this gives "+10" + PERCENT + " " +
				// name there, and "+ " + name in any other state.
				if (isBonusGating)
				{
					gatingTitleBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "GATING_SOFT_CONDITION"));
					gatingTitleBuilder = gatingTitleBuilder.Replace("{:GatingCondition}", GetGatingConditionText(missionConfig.gatingConfigs[i]));

					gatingInfoBuilder.Append(KeywordHelper.PLUS);

					if(_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.EVENT_MISSION_CHOICE)
					{
						gatingInfoBuilder.Append(missionConfig.gatingConfigs[i].bonusStatPercent.ToString() + KeywordHelper.PERCENT);
					}

					gatingInfoBuilder.Append(" ");
					// The config's stat index goes through StatIdHelper.idToStatEnum, and the int
					// value of the result keys statIdToStatDescription.
					gatingInfoBuilder.Append(_soldiersModel.statIdToStatDescription[(int)StatIdHelper.idToStatEnum[missionConfig.gatingConfigs[i].bonusStatIndex]].nameKey);
				}
				else
				{
					gatingTitleBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "GATING_REQUIRED_SOLDIERS"));

					gatingInfoBuilder.Append(_hardGatingCondition + GetGatingConditionText(missionConfig.gatingConfigs[i]));
				}

				SetGatingSlotActive(true, i);

				SetEventGatingSlot(isBonusGating, gatingTitleBuilder.ToString(), gatingInfoBuilder.ToString(), i);
			}
		}

        /// <summary>
        /// Rank and level fill their template with paramValue, and gear grade passes paramValue
        /// through ToRoman. The layer-based types use the layer config's name, and weapon uses the
        /// weapon family name. Any other type yields an empty string.
        /// </summary>
        private string GetGatingConditionText(EventGatingConfig gatingConfig)
		{
			StringBuilder gatingConditionBuilder = new StringBuilder();

			switch (gatingConfig.paramType)
            {
                case GatingParamTypeEnum.RANK:
					gatingConditionBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_RANK"));
					gatingConditionBuilder = gatingConditionBuilder.Replace("{:SoldierRank}", gatingConfig.paramValue.ToString());
                    break;

                case GatingParamTypeEnum.LEVEL:
					gatingConditionBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_LEVEL"));
					gatingConditionBuilder = gatingConditionBuilder.Replace("{:SoldierLevel}", gatingConfig.paramValue.ToString());
                    break;

                case GatingParamTypeEnum.MOD_LEVEL:
					gatingConditionBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_GEAR_GRADE"));
					gatingConditionBuilder = gatingConditionBuilder.Replace("{:SoldierGearGrade}", ((int)gatingConfig.paramValue).ToRoman());
                    break;

                case GatingParamTypeEnum.EXPERTISE:
                case GatingParamTypeEnum.FACTION:
                case GatingParamTypeEnum.ALIGNMENT:
                case GatingParamTypeEnum.ROLE:
				case GatingParamTypeEnum.GENDER:
					gatingConditionBuilder.Append(_soldiersModel.layerConfigs[gatingConfig.paramValue].name);
                    break;

                case GatingParamTypeEnum.WEAPON:
					gatingConditionBuilder.Append(_itemsModel.weaponFamilyIdToWeaponFamilyConfig[gatingConfig.paramValue].name);
                    break;
                default:
                    break;
            }

			return gatingConditionBuilder.ToString();
		}
	}
}
