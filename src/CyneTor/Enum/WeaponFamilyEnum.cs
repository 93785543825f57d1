using System;

namespace CyneTor.Enum
{
	public enum WeaponFamilyEnum : uint
	{
		AR = 3218560014, 	// AR - Assault Rifle
		SNP = 844630972, 	// SNP - Sniper Rifle
		LMG = 755285052, 	// LMG - Medium Machine Gun
		SG = 1920085262, 	// SG - Shotgun
		SMG = 3749973106, 	// SMG - Sub Machine Gun
		/// <summary>
		/// SHD is 0, so default(WeaponFamilyEnum) is SHD.
		/// </summary>
		SHD = 0, 		// SHD - Shield (for pickups only)
		GUN = 1779200635, // Handgun
	}
}
