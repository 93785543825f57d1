/*
 * Loads translation files on demand and serves their text. LoadFileFromName builds the
 * language-specific path, loads the text asset only when LangModel has no id for that path, stores
 * it through SetFile, and returns the id that GetText later takes; -1 means the language is not
 * set or the asset was not found. Start must run before either call.
 */
using RenleTia;
using Valmetec.Service;
using ZalroZa;
using ValmetecLang.Model;
using UnityEngine;

namespace ValmetecLang.Service
{
	public class LangService : AbstractService
	{
		private LangModel _langModel = null;
		private LoadAssetService _loadAssetService = null;

		public override void Destroy() { }

		public override void Start()
		{
			_langModel = GetModel<LangModel>();
			_loadAssetService = GetService<LoadAssetService>();
		}

        /**
		 * retrieve the translation file and do the mapping between the requested file and the translation file indice.
		 */
        public int LoadFileFromName(string fileName)
        {
            if(_langModel.GetLang() == null)
            {
                Debug.LogError("The lang model is not initialized.");
                return -1;
            }

            // The Unbundled name passes a null bundle; every other name uses the game-info bundle.
            return LoadFileFromPath(
                fileName == LangModel.UNBUNDLED ? null : LoadAssetService.GAMEINFO_ASSETBUNDLE, 
                _langModel.outputTextPath + fileName + _langModel.GetLang().GetFileSuffixe()
            );
        }

        private int LoadFileFromPath(string bundleUrl, string filePath)
        {
            if (!_langModel.HasFileId(filePath))
            {
                TextAsset json = _loadAssetService.LoadTextAsset(bundleUrl, filePath);
                if (json == null)
                {
                    return -1;
                }

                _langModel.SetFile(filePath, json.text);
                // Called only after SetFile has parsed the text into the model.
                _loadAssetService.DoneWith(filePath);
            }
            return _langModel.GetFileId(filePath);
        }

        /**
		 * retrieve the text in text file thanks to key passed as param
		 */
        public string GetText(int fileId, string key)
		{
			return _langModel.GetText(fileId, key);
		}

        public override void Update() { }
    }
}
