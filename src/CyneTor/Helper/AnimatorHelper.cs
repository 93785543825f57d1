/*
 * Caches Animator parameter and state hashes computed once by Animator.StringToHash, so animator
 * calls pass an int instead of hashing a name each time. Prefixes give the intended use: TRIGGER,
 * BOOL, INT and FLOAT for parameter types, STATE for a state name, and SOLDIERSHEET for a separate
 * group of soldier-sheet parameters.
 */
using UnityEngine;

namespace CyneTor.Helper
{
	public static class AnimatorHelper
	{
		/// <summary>
		/// Each string must match the Animator Controller's parameter name exactly, including case.
		/// A mismatch gives a hash no parameter has, and Unity then logs a warning rather than
		/// throwing.
		/// </summary>
		public static int TRIGGER_DEAD = Animator.StringToHash("Dead");
		public static int BOOL_ABILITY_ACTIVE = Animator.StringToHash("Ability_Active");
		public static int BOOL_ABILITY_PASSIVE = Animator.StringToHash("Ability_Passive");

		public static int BOOL_HOLD = Animator.StringToHash("Hold");
		public static int BOOL_STUN = Animator.StringToHash("Stun");
		public static int BOOL_POSE_CROUCH = Animator.StringToHash("Pose_Crouch");
		public static int BOOL_POSE_STAND = Animator.StringToHash("Pose_Stand");
		public static int BOOL_POSE_STRAFING = Animator.StringToHash("Pose_Strafing");
		public static int FLOAT_BLEND_VERTICAL = Animator.StringToHash("Blend_Vertical");
		public static int FLOAT_BLEND_HORIZONTAL = Animator.StringToHash("Blend_Horizontal");

		public static int BOOL_RELOAD = Animator.StringToHash("Reload");
		public static int BOOL_IDLE = Animator.StringToHash("Idle");

		public static int INT_PACE = Animator.StringToHash("Pace");

		public static int FLOAT_X_DIR = Animator.StringToHash("XDir");
		public static int FLOAT_Z_DIR = Animator.StringToHash("ZDir");

		public static int FLOAT_SHOOTING_RATE = Animator.StringToHash("ShootingRate");
		public static int BOOL_SHOOTING = Animator.StringToHash("Shooting");

        /// <summary>
        /// This hashes a state name rather than a parameter, so it fits comparison with
        /// AnimatorStateInfo.shortNameHash or a call to Animator.Play, not SetBool.
        /// </summary>
        public static int STATE_UNIT_STAND = Animator.StringToHash("Unit_Stand");
        public static int SOLDIERSHEET_SPECIAL_ANIM = Animator.StringToHash("SpecialAnim");
        public static int SOLDIERSHEET_SPECIAL_ANIM_IDX = Animator.StringToHash("SpecialAnimIdx");
        public static int SOLDIERSHEET_STAND_ANIM = Animator.StringToHash("StandAnim");
        public static int SOLDIERSHEET_UPGRADE_ANIM = Animator.StringToHash("UpgradeAnim");
        public static int SOLDIERSHEET_WEAPON_IDX = Animator.StringToHash("WeaponIdx");

		public static int TRIGGER_COVER_LEFT = Animator.StringToHash("CoverLeft");
		public static int TRIGGER_COVER_RIGHT = Animator.StringToHash("CoverRight");

		public static int BOOL_SPRINT = Animator.StringToHash("Sprint");
	}
}
