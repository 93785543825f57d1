/*
 * Rating question whose constructor gives each new instance the next id from a static counter
 * shared by all instances, starting at 1.
 */
using System;

namespace CyneTor.Type
{
	public class RatingQuestion
	{
		public uint id;
		public uint trigger;
		public string question = string.Empty;
		static uint ID = 0;


		public RatingQuestion(uint trigger, string question)
		{
			id = ++ID;
			this.trigger = trigger;
			this.question = question;
		}
	}
}
