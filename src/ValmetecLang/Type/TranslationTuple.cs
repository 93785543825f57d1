using System;
namespace ValmetecLang.Type
{
	/// <summary>
	/// Serializable so Unity can store a file/key reference in serialized data.
	/// </summary>
	[Serializable]
	public class TranslationTuple
	{
		/**
		 * file path to search for the key.
		 */
		public string file = "";

		/**
		 * key to search in the file
		 */
		public string key = "";
	}
}
