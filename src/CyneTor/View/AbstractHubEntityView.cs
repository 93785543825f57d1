/*
 * Drives a hub tile that looks locked or unlocked depending on whether the player has reached this
 * tile's unlockable type. Initialize forces the locked look and fetches the language and badge
 * services and the player and unlockable models. InitializationComplete reads those models, so it
 * must run after Initialize. If the type has a config, it binds OnUnlockableReached to the
 * player's reached-unlockables signal and runs it once; otherwise the locked label shows the
 * coming-soon text. On unlock, the handler wires the buttons to the subclass's OnButtonClicked,
 * switches to the unlocked look and unbinds itself.
 */
using Jalratix;
using Valmetec;
using ValmetecHistory.Event;
using System;
using System.Collections.Generic;
using System.Text;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Widget;
using CyneTor.Service;
using UnityEngine;
using UnityEngine.UI;
using Valmetec.Event;
using Valmetec.View;

namespace CyneTor.View
{
	[ExecuteInEditMode]
	public abstract class AbstractHUBEntityView : AbstractView, IBadgeNotification
	{
		/// <summary>
		/// Objects active only while locked; the unlock path turns them off and turns
		/// _unlockedGameObjects on, the reverse of Initialize.
		/// </summary>
		[SerializeField] protected List<GameObject> _lockedGameObjects = new List<GameObject>();
		[SerializeField] protected List<GameObject> _unlockedGameObjects = new List<GameObject>();
		/// <summary>
		/// These buttons get an OnButtonClicked listener only when the tile unlocks, so clicks on a
		/// locked tile reach no handler from this class.
		/// </summary>
		[SerializeField] protected List<AbstractButton> _buttons = new List<AbstractButton>();
		[SerializeField] protected Text _title;
		[SerializeField] protected Image _arrow;
		
		[Space]
		[SerializeField] protected Text _lockedLabel;
		[SerializeField] protected Image _lockedIcon;
		[Header("Coming Soon")]
		[SerializeField] protected ValmetecLang.Type.TranslationTuple _comingSoonTranslationTuple = new ValmetecLang.Type.TranslationTuple();
		[Header("Requirement")]
		[SerializeField] protected ValmetecLang.Type.TranslationTuple _playerLevelRequirementTranslationTuple = new ValmetecLang.Type.TranslationTuple();

		protected ValmetecLang.Service.LangService _langService;
		protected BadgeNotificationService _badgeNotificationService;
		protected PlayerModel _playerModel;
		protected UnlockableModel _unlockableModel;

		/// <summary>
		/// Key used both for the player's unlockables and for the config dictionary in the
		/// unlockable model.
		/// </summary>
		protected abstract UnlockableTypeEnum unlockableType
		{
			get;
		}

		/// <summary>
		/// Locked tints are applied only in Initialize; subclasses override them to change the
		/// locked look.
		/// </summary>
		protected virtual Color disabledTitleColor
		{
			get
			{
				return CustomColorHelper.DISABLE_GREY;
			}
		}

		protected virtual Color disabledLabelColor
		{
			get
			{
				return Color.white;
			}
		}

		protected virtual Color disabledArrowColor
		{
			get
			{
				return CustomColorHelper.DISABLE_GREY;
			}
		}

		protected abstract void OnButtonClicked(int p0);

		public override void Initialize()
		{
			_title.color = disabledTitleColor;

			if(_lockedLabel != null)
			{
				_lockedLabel.color = disabledLabelColor;
				_lockedLabel.gameObject.SetActive(true);
			}

			if(_lockedIcon != null)
			{
				_lockedIcon.gameObject.SetActive(true);
			}

			_arrow.color = disabledArrowColor;

			int count = _lockedGameObjects.Count;
			for (int i = 0; i < count; i++)
			{
				_lockedGameObjects[i].SetActive(true);
			}

			count = _unlockedGameObjects.Count;
			for (int i = 0; i < count; i++)
			{
				_unlockedGameObjects[i].SetActive(false);
			}

			_langService = GetService<ValmetecLang.Service.LangService>();
			_badgeNotificationService = GetService<BadgeNotificationService>();
			_playerModel = WaitModel<PlayerModel>();
			_unlockableModel = WaitModel<UnlockableModel>();
		}
		

		public override void InitializationComplete()
		{
			// In the coming-soon case nothing is bound, so the buttons never receive listeners.
			if(IsComingSoon() == false)
			{
				_playerModel.playerUnlockablesReached.Bind(OnUnlockableReached);
				// Applies the current state at once; the handler ignores its argument, so null is
				// enough.
				OnUnlockableReached(null);
			}
			else
			{
				//There is no buttons to add. (No buttons because button are link to _playerModel.playerUnlockablesReached.)
				int fileIndex = _langService.LoadFileFromName(_comingSoonTranslationTuple.file);
				string text = _langService.GetText(fileIndex, _comingSoonTranslationTuple.key);

				if(_lockedLabel != null)
				{
					_lockedLabel.text = text.ToUpper();
				}
			}
		}

		public virtual void OnDestroy()
		{
			// The handler unbinds itself on unlock and is never bound in the coming-soon case,
			// hence the check; _playerModel is null if Initialize never ran.
			if(_playerModel != null && _playerModel.playerUnlockablesReached.HasCallback(OnUnlockableReached) == true)
			{
				_playerModel.playerUnlockablesReached.Unbind(OnUnlockableReached);
			}
		}

		protected virtual bool IsUnlocked()
		{
			bool isUnlocked = true;
			return _playerModel.HasPlayerUnlockable(unlockableType) == isUnlocked;
		}

		protected virtual bool IsComingSoon()
		{
			// A type counts as coming soon when it has no config entry; the locked branch of
			// OnUnlockableReached indexes that dictionary directly and needs the entry to exist.
			return _unlockableModel.unlockableTypeToUnlockableConfigs.ContainsKey(unlockableType) == false;
		}

		protected virtual void OnUnlockableReached(List<UnlockableTypeEnum> reachedUnlockables)
		{
			if(IsUnlocked() == true)
			{
				int count = _buttons.Count;
				for (int i = 0; i < count; i++)
				{
					_buttons[i].onClick.AddListener(OnButtonClicked);
				}

				_title.color = Color.white;
				if(_lockedLabel != null)
				{
					_lockedLabel.gameObject.SetActive(false);
				}

				if(_lockedIcon != null)
				{
					_lockedIcon.gameObject.SetActive(false);
				}

				_arrow.color = CustomColorHelper.SUN_YELLOW;

				count = _lockedGameObjects.Count;
				for (int i = 0; i < count; i++)
				{
					_lockedGameObjects[i].SetActive(false);
				}

				count = _unlockedGameObjects.Count;
				for (int i = 0; i < count; i++)
				{
					_unlockedGameObjects[i].SetActive(true);
				}
				
				// Without unbinding, each later signal would add another OnButtonClicked listener
				// to every button.
				_playerModel.playerUnlockablesReached.Unbind(OnUnlockableReached);
			}
			else
			{
				UnlockableConfig levelData = _unlockableModel.unlockableTypeToUnlockableConfigs[unlockableType];
				int fileIndex = _langService.LoadFileFromName(_playerLevelRequirementTranslationTuple.file);
				StringBuilder sb = new StringBuilder(_langService.GetText(fileIndex, _playerLevelRequirementTranslationTuple.key));
				// For example, a config value of 5 turns "Level {:PlayerLevel} required" into
				// "LEVEL 5 REQUIRED" after ToUpper.
				sb = sb.Replace("{:PlayerLevel}", levelData.value.ToString());
				if(_lockedLabel != null)
				{
					_lockedLabel.text = sb.ToString().ToUpper();
				}
			}
		}

		/// <summary>
		/// The badge is placed on the title and drawn as a text badge.
		/// </summary>
		public Transform GetBadgeNotificationTransform()
		{
			return _title.transform;
		}

		public BadgeNotificationTypeEnum GetBadgeNotificationType()
		{
			return BadgeNotificationTypeEnum.TEXT;
		}
	}
}
