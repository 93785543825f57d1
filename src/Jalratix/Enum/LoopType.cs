/*
 * Animation repeat modes, converted to iTween loop types by LoopTypeWrapper.
 */
using UnityEngine;
using System;

namespace Jalratix.Enum
{
	public enum LoopType
	{
		NONE,
		LOOP,
		PING_PONG
	}
}
