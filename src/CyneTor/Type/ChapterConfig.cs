using CyneTor.Enum;
using System;
using System.Collections.Generic;

namespace CyneTor.Type
{
	//A chapter is a page which contains missions, it can be unlock by the player's level
	public class ChapterConfig
	{
		public uint id;
		public string name = string.Empty;
		public MissionTypeEnum type;
		public List<uint> missionsIds = new List<uint>();
		//Player level
		public float levelRequired;
		public int index = int.MinValue;

		//Chapter link
		public uint previousChapterId;
		public uint nextChapterId;

		//Hard mode chapter
		public uint hardChapterId; 

		public uint reward;

		public string referenceId = string.Empty;
		public string rewardReferenceId = string.Empty;

		public ChapterConfig(uint id, string name, string type, int levelRequired, uint reward, int index)
		{
			this.id = id;
			this.name = name;
			// Enum.Parse throws when the string names no MissionTypeEnum member. Matching is
			// case-sensitive.
			this.type = (MissionTypeEnum)System.Enum.Parse(typeof(MissionTypeEnum), type);
			this.levelRequired = levelRequired;
			this.reward = reward;
			// The stored index is zero-based: an input of 1 is stored as 0.
			this.index = index - 1;
		}
	}
}
