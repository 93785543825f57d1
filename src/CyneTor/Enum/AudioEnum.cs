/*
 * Numbers audio clips and the audio sources that play them. Clip keys for button clicks start at
 * 100, and source layers run from 1 to 6.
 */
using System;

namespace CyneTor.Enum
{
	public enum AudioClipKeyEnum : uint
	{
		// SFX
		EXPLOSION,
		BUFF,
		DEBUFF,
		HEAL,
		LASER,
		SLASH,
		// voices
		MAN_DEATH,
		FEM_DEATH,
		HEAVY_DEATH,
		//bank
		BUTTON_CLICK_SUCCESS = 100,
		BUTTON_CLICK_FAILED

	}
	public enum AudioSourceKeyEnum : uint
	{
		// Layers
		BACKGROUND = 1,
		ABILITY,
		DEATH,
		EXPLOSION,
		ORDER,
		UI,
		// Weapon type
		AR = (uint)WeaponFamilyEnum.AR,
		SNP = (uint)WeaponFamilyEnum.SNP,
		LMG = (uint)WeaponFamilyEnum.LMG,
		SG = (uint)WeaponFamilyEnum.SG,
		SMG = (uint)WeaponFamilyEnum.SMG,
		GUN = (uint)WeaponFamilyEnum.GUN,
		MUSIC = BACKGROUND,
		EFFECTS = UI
	}
}
