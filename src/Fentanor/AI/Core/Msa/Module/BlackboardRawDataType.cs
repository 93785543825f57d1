/*
 * Lists the kinds of raw blackboard data with fixed integer codes, 0 through 12, plus UNDEFINED as
 * -1.
 */
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
	public enum BlackboardRawDataType
	{
		BOOL				= 0,
		INT					= 1,
		FLOAT				= 2,
		DOUBLE				= 3,
		STRING				= 4,
		VECTOR2				= 5,
		VECTOR3				= 6,
		COLOR				= 7,
		STIMULUS			= 8,
		TEXTURE				= 9,
		CURVE				= 10,
		AGENT				= 11,
		CUSTOM				= 12,
		UNDEFINED			= -1
	};
}
