namespace CyneTor.Enum
{
	public enum PopupEnum
	{
		STANDARD_CONFIRMATION = -200,	// Confirmation popup that close automatically when you press any button
		STANDARD_INFORMATIVE = -100,	// Information popup that close automatically when you press any button
		
		/// <summary>
		/// Numbered from 1 in declaration order up to SF_CONFIRMATION at 22. Inserting a name
		/// shifts every later value, including SIMULATION (6) and BUY_QUICK_ITEM (7), which
		/// PopupSequenceEnum copies.
		/// </summary>
		SOLDIER_UPGRADE = 1,			// instant
		SOLDIER_UNLOCK,					// instant
		INFORMATION,					// instant
		GAME_PAUSE,						// sequence
		RANKUP_CONFIRMATION,			// instant
		SIMULATION,						// sequence
		BUY_QUICK_ITEM,					// sequence

		SOLDIER_ID_CARD,				// sequence
		PLAYER_LEVEL_UP,				// instant
		BATTLE_RECAP,					// instant

		GEAR_EQUIP,                     // instant
		GEAR_GRADE_UP,
		
		NEW_SOLDIER_AVAILABLE,			// instant
		EVENT_INFO,						// sequence
		SOLDIER_FILTER,					// sequence
		PICK_ORDER,						// sequence
		GEAR_DETAILS,					// instant
		CHAPTER_REWARD,					// sequence
		IN_GAME_QUESTION,				// sequence
		
		SF_INFORMATIVE,	// Information popup that close automatically when you press any button
		GDPR,
		SF_CONFIRMATION, // Confirmation popup that close automatically when you press any button

		BUY_ITEM_POPUP = BUY_QUICK_ITEM,
		IN_GAME_QUESTION_POPUP = IN_GAME_QUESTION,
		STANDARD_CONFIRMATION_POPUP = STANDARD_CONFIRMATION,
		/// <summary>
		/// STANDARD_POPUP is SF_CONFIRMATION, 22, not STANDARD_CONFIRMATION.
		/// </summary>
		STANDARD_POPUP = SF_CONFIRMATION,
		NEW_SOLDIER = NEW_SOLDIER_AVAILABLE
	}
	
	public enum PopupOverlayEnum
	{
		DEFAULT, //custom little transparent overlay
		BLUR, //post process ui blur
		STACKED_POPUP = BLUR,
		SEQUENCE_POPUP = BLUR
	}

	public enum PopupBackgroundEnum
	{
		DEFAULT,
		SMALL = 5,
		MEDIUM = 10,
		BIG = 15
	}
	
	public enum PopupSequenceEnum
	{
		SOLDIER_UPGRADE = (int)PopupEnum.SOLDIER_UPGRADE,
		/// <summary>
		/// Uses its own numbering: SOLDIER_ID_CARD is 2 here but 8 in PopupEnum.
		/// </summary>
		SOLDIER_ID_CARD = 2,
		GAME_PAUSE = 3,
		SIMPLE_CONFIRMATION = 5,
		SIMULATION = (int)PopupEnum.SIMULATION,
		BUY_QUICK_ITEM = (int)PopupEnum.BUY_QUICK_ITEM,
		SIMPLE_INFORMATION = 8,
		EVENT_INFO = 9,
		SOLDIER_FILTER = 10,
		PICK_ORDER = 11,
		CHAPTER_REWARD = 12,
		IN_GAME_QUESTION = 13,

		FIRST_TIME_LAUNCH = 14,
		PRIVACY_SETTINGS = 15,

		RATING = IN_GAME_QUESTION,
		SURVEY = SIMPLE_CONFIRMATION
	}

	public enum PopupSequencePriorityEnum
	{
		SOLDIER_UPGRADE = 1,
		STANDARD_CONFIRMATIVE,
		STANDARD_INFORMATIVE,
		GAME_PAUSE,
		SIMULATION,
		/// <summary>
		/// BUY_QUICK_ITEM is 5 like SIMULATION, so both names are one value; PICK_ORDER continues
		/// at 6.
		/// </summary>
		BUY_QUICK_ITEM = 5,
		PICK_ORDER,
		CHAPTER_REWARD
	}
}
