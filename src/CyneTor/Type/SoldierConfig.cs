/*
 * Configuration data for one soldier: identity, stats, abilities, asset paths, movement speeds,
 * weapons, traits, classification ids and biography text. Most members are plain public fields.
 * The name properties keep two derived values in step. Assigning firstName or secondName
 * recomputes editorName and fullName from the two current names. editorName can also be assigned
 * directly, but the next name assignment overwrites it.
 */
using System.Collections.Generic;
using CyneTor.Enum;

namespace CyneTor.Type
{
	public class SoldierConfig
	{
		public uint id;
		public string referenceId = string.Empty;

		/// <summary>
		/// abilityConfigs, overviewValues, rawStat and traits start null unless assigned, while
		/// weapons and rankModifiers start as empty lists.
		/// </summary>
		public List<AbilityConfig> abilityConfigs;
		public Dictionary<uint, int> overviewValues;
		public Stat rawStat;

		public int coverPriorityScore;

		public string portraitSmall = string.Empty;
		public string portraitLarge = string.Empty;
		public string prefabPath = string.Empty;
		public string prefabLowPath = string.Empty;
		public string archetypePath = string.Empty;

		public string activeAbilityTag = string.Empty;
		public string passiveAbilityTag = string.Empty;

		public float moveSpeed;
		public float strafSpeed;
		public float sprintSpeed;

		public WeaponFamilyEnum weaponFamily;
		public uint weaponFamilyId;

		public List<TraitConfig> traits;
		public List<WeaponConfig> weapons = new List<WeaponConfig>();

		public uint tierId;

		public bool isNpc;
		public bool isLeader;

		public uint alignmentId;
		public uint factionId;

		public uint roleId;

		public uint expertiseId;
		public uint genderId;
		public uint subRoleId;

		public string morphology = string.Empty;

		public List<float> rankModifiers = new List<float>();

		public string bioName = string.Empty;
		string _firstName = string.Empty;
		string _secondName = string.Empty;
		string _editorName = string.Empty;
		string _fullName = string.Empty;
		public int age;
		public string height = string.Empty;
		public string weight = string.Empty;
		public string bio = string.Empty;
		public string nationality = string.Empty;
		public string nationFlag = string.Empty;

		/// <summary>
		/// Maps a mod level to its slot configurations. SoldierProgression reads the entry for its
		/// current gearLevel, so every gear level a soldier can reach needs an entry here.
		/// </summary>
		public Dictionary<int, List<SoldierModSlotConfig>> soldierModLevelToSoldierModSlotConfig { get; set; }

		public string firstName
		{
			get
			{
				return _firstName;
			}
			set
			{
				_firstName = value;
				// The editor name is the second name followed by the first name, with spaces and
				// hyphens removed. For example, "Doe" and "Jo-Ann" give "DoeJoAnn".
				_editorName = (_secondName + _firstName).Replace(" ", string.Empty).Replace("-", string.Empty); 
				SetFullname();
			}
		}

		public string secondName
		{
			get
			{
				return _secondName;
			}
			set 
			{
				_secondName = value;
				_editorName = (_secondName + _firstName).Replace(" ", string.Empty).Replace("-", string.Empty); 
				SetFullname();
			}
		}

		public string editorName
		{
			get
			{
				return _editorName;
			}
			set
			{
				_editorName = value;
			}
		}

		public string fullName
		{
			get
			{
				return _fullName;

			}
		}

		/// <summary>
		/// With a non-empty second name, the full name is the second name, a space and then the
		/// first name, so "Doe" and "Jo-Ann" give "Doe Jo-Ann". A null second name is not equal to
		/// string.Empty, so the result then begins with a space.
		/// </summary>
		void SetFullname()
		{
			if (_secondName != string.Empty)
			{
				_fullName = _secondName + " " + _firstName;
			}
			else
			{
				_fullName = _firstName;
			}
		}
	}
}
