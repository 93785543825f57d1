/*
 * Converts LoopType to iTween.LoopType one to one; an unmatched value logs a warning and falls
 * back to none.
 */
using Jalratix.Enum;
using UnityEngine;

namespace Jalratix.Wrapper
{
	public class LoopTypeWrapper
	{
		public static iTween.LoopType ToiTween(Jalratix.Enum.LoopType loopType)
		{
			switch(loopType)
			{
				case LoopType.LOOP      : 
					return iTween.LoopType.loop;

				case LoopType.NONE     : 
					return iTween.LoopType.none;

				case LoopType.PING_PONG   :
					return iTween.LoopType.pingPong;
				// Reachable only with a value cast outside the three named members.
				default :
					Debug.LogWarning(string.Concat("This LoopType could ne be found in iTween library (", loopType, ")\"iTween.LoopType.none\" will be used instead"));
					return iTween.LoopType.none;
			}
		}
	}
}
