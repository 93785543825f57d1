/*
 * Contract for objects that take typed values by integer entry id, with a readable and writable
 * integer type.
 */
using UnityEngine;

namespace Fentanor.NodalEditor
{
	public interface INodableTarget
	{
		int							type						{ get; set; }

		void						SetInt(int entryId, int value);
		void						SetFloat(int entryId, float value);
		void						SetVector3(int entryId, Vector3 value);
		void						SetColor(int entryId, Color value);
		void						SetString(int entryId, string value);
	}
}
