/*
 * Campaign hub tile that is always unlocked and shows completion percentages for normal and hard
 * missions. Because IsUnlocked is forced true, the base unlocks the tile and wires its buttons
 * during InitializationComplete. This class then binds the player's campaign-completion signal and
 * refreshes both labels at once. Every button click requests a change to the mission-choice state.
 */
using Jalratix;
using Valmetec.Event;
using ValmetecHistory.Event;
using System;
using System.Text;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.Widget;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
	public class CampaignHUBEntityView : AbstractHUBEntityView
	{
		[Space][SerializeField] private Text _normalModeCompletion;
				[SerializeField] private Text _hardModeCompletion;

		private CampaignModel _campaignModel;

		/// <summary>
		/// Neither base lookup by this type runs here, because IsUnlocked and IsComingSoon are both
		/// overridden.
		/// </summary>
		protected override CyneTor.Enum.UnlockableTypeEnum unlockableType
		{
			get
			{
				return default(CyneTor.Enum.UnlockableTypeEnum);
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			
			// Left blank until InitializationComplete computes the percentages.
			_normalModeCompletion.text = string.Empty;
			_hardModeCompletion.text = string.Empty;
			
			_campaignModel = WaitModel<CampaignModel>();
		}

		public override void InitializationComplete()
		{
			// The base call runs first, so the buttons are wired before completion tracking
			// starts.
			base.InitializationComplete();

			_playerModel.campaignCompletionUpdated.Bind(OnCampaignCompletionUpdated);
			OnCampaignCompletionUpdated();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			if(_playerModel != null && _playerModel.campaignCompletionUpdated.HasCallback(OnCampaignCompletionUpdated) == true)
			{
				_playerModel.campaignCompletionUpdated.Unbind(OnCampaignCompletionUpdated);
			}
		}

		protected override bool IsUnlocked()
		{
			//Always unlock 
			return true;
		}

		protected override bool IsComingSoon()
		{
			//Always unlock 
			return false;
		}

		private void OnCampaignCompletionUpdated()
		{
			StringBuilder sb = new StringBuilder();
			// Floors completed over total times 100, then appends KeywordHelper.PERCENT; for
			// example, 7 of 20 gives 35 and 2 of 3 gives 66.
			sb.Append(Mathf.FloorToInt((float)_playerModel.normalMissionCompletedCpt/(float)_playerModel.normalMissionTotalCpt*100.0f));
			sb.Append(KeywordHelper.PERCENT);
			_normalModeCompletion.text = sb.ToString();

			// Clearing the length reuses the same builder for the hard-mode label.
			sb.Length = 0;
			sb.Append(Mathf.FloorToInt((float)_playerModel.hardMissionCompletedCpt/(float)_playerModel.hardMissionTotalCpt*100.0f));
			sb.Append(KeywordHelper.PERCENT);
			_hardModeCompletion.text = sb.ToString();
		}

		protected override void OnButtonClicked(int index)
		{
			// The button index is ignored; every button opens the same state.
			Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PVE_MISSION_CHOICE));
		}
	}
}
