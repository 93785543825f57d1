namespace CyneTor.Enum
{
	/* Combination of sizes of the most common cover types: Full, Full-width half height (FWHH), and half-width quarter heigth (HWFH) */
	/* Covers exist seen from the back walking left to right, so comparing left to right, these are cover combinations:  */
	/* Info about dimensions is currently in metters
	 * Normal = Half-width quarter-height [0.5m width; 0.25m height (0.5 x 0.25 x depth) <- this is the minimun cover size allowed ]
	 * Large = Full or quarter-height [1m width; 1m height (1 x 1 x depth) <- this is the max cover size across all layers]
	 * Small = Less-than half-width or quarter-height
	 */
	public enum CoverEnum
	{
		/// <summary>
		/// Numbering starts at 1, so default(CoverEnum), 0, matches no name.
		/// </summary>
		NORMAL_NORMAL_NORMAL = 1,      //                         Normal - Normal  -  Normal
		LARGE_NORMAL_NORMAL,        // Large  - FWHHeight  - Normal
		LARGE_SMALL_NORMAL,         // Large  - HWFHeight  - Normal
		NORMAL_NORMAL_LARGE,        //                       Normal
		/// <summary>
		/// CASE_1x1 is an alias with the same value, 1, as NORMAL_NORMAL_NORMAL.
		/// </summary>
		CASE_1x1 = NORMAL_NORMAL_NORMAL,
	}
}
