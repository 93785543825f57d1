/*
 * Holds the active language, the root path of translation files, and each loaded file parsed into
 * a key-to-text map. LangService reads a file's text and hands it to SetFile, which assigns a
 * numeric id; callers then look text up by that id and a key. InitializeModel must run first,
 * because file names are built with the current language's suffix.
 */
using System.Collections.Generic;
using ZalroZa;
using Valmetec.Model;
using Json.Parser;
using ValmetecLang.Type.Enum;
using ValmetecLang.Model;

namespace ValmetecLang.Model
{
	public class LangModel : AbstractStateModel
	{
		public static readonly string MISSING = "missing text";
		public static readonly string PLAYER_PREF_LANGUAGE_STORAGE_KEY = "selectedLanguage";
		public static readonly string UNBUNDLED = "Unbundled";

		private Dictionary<string, int> _fileToId = new Dictionary<string, int>();
		private Dictionary<int, Dictionary<string, string>> _fileToKeyToText =
			new Dictionary<int, Dictionary<string, string>>();

		private Language _currentLang = null;

		private string _outputTextPath = "JSON/OutputText/";

		public string outputTextPath { get { return _outputTextPath; } }

		/// <summary>
		/// Static, so ids are shared by all instances and Clean does not reset them; loading the
		/// same file again gives it a new id.
		/// </summary>
		private static int _ids = 0;

		public void InitializeModel(Language lang, string outputTextPath)
		{
			_outputTextPath = outputTextPath;
			_currentLang = lang;
			state = ModelState.READY;
		}

		public int GetFileIdFromFilename(string filename)
		{
			// E.g. root "JSON/OutputText/", "Menu" and EN_US give "JSON/OutputText/Menu_en_US"; a
			// path never loaded throws KeyNotFoundException.
			return GetFileId(_outputTextPath + filename + _currentLang.GetFileSuffixe());
		}

		public int GetFileId(string file)
		{
			return _fileToId[file];
		}

		public void SetFile(string file, string content)
		{
			int fileId = _ids++;
			JSON json = JSON.CreateFromText(content);

			_fileToId[file] = fileId;
			_fileToKeyToText[fileId] = new Dictionary<string, string>();

			foreach(string key in json.fields.Keys)
			{
				_fileToKeyToText[fileId][key] = json.ToString(key);
			}
		}

		public bool HasFileId(string file)
		{
			return _fileToId.ContainsKey(file);
		}

		public string GetText(int fileId, string key)
		{
			if (key != null && _fileToKeyToText.ContainsKey(fileId) && _fileToKeyToText[fileId].ContainsKey(key))
				return _fileToKeyToText[fileId][key];

			return MISSING;
		}

		public void FillDictionnary(int fileId, Dictionary<string, string> dico)
		{
			// Keys are copied first so values can be reassigned while iterating; each value is
			// used as a lookup key, e.g. "menu.title" becomes its text or MISSING.
			List<string> keys = new List<string>(dico.Keys);
			for(int i = 0; i < keys.Count; i++)
				dico[keys[i]] = GetText(fileId, dico[keys[i]]);
		}

		public void Clean()
		{
			_fileToKeyToText.Clear();
			_fileToId.Clear();
		}

		public Language GetLang()
		{
			return _currentLang;
		}
	}
}
