/*
 * Builds one FxPool per effect type from FxLibrary assets listed in a JSON config, then hands
 * pooled in-game effect behaviours out and takes them back. ModelsReady reads the config, collects
 * the default library paths plus any paths a subclass adds as overrides, and loads override
 * libraries before default ones. The first library to pool or disable a type therefore wins.
 * GetInGameFxBehaviour fetches from the matching pool and prepares the instance, and
 * ReleaseFxBehaviour stores it back. Destroy releases the library assets and clears the pools.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Fentanor.AI.Core.Msa;

using Json.Parser;

using ZalroZa;

using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Parser;
using CyneTor.Type.FX;
using CyneTor.UnityComponent;
using CyneTor.UnityComponent.FX;

using UnityEngine;

namespace CyneTor.Service
{
	public class FxService : global::Valmetec.Service.AbstractService
	{
		private static readonly string FXLIBRARIES_CONFIG_PATH = "JSON/Config/FxLibraryConfig";

		protected AssetBundleModel _assetBundleModel;
		protected LoadAssetService _loadAssetService;

		protected JSON _fxLibrariesJSON;

		protected List<string> _fxDefaultLibraryPaths;
		protected List<string> _fxOverrideLibraryPaths;

		protected List<FxLibrary> _fxDefaultLibraries = new List<FxLibrary>();
		protected List<FxLibrary> _fxoverrideLibraries = new List<FxLibrary>();

		/// <summary>
		/// Types whose library entry has an empty prefab path; once listed here, they are never
		/// pooled by any later library.
		/// </summary>
		protected List<FxEnum> _fxTypesDisabled = new List<FxEnum>();
		/// <summary>
		/// Types handled in the current loading pass, used to warn about duplicates within that
		/// pass.
		/// </summary>
		protected HashSet<FxEnum> _fxTypesLoaded = new HashSet<FxEnum>();
		protected Dictionary<FxEnum, FxPool> _fxTypesToFxPools = new Dictionary<FxEnum, FxPool>();
		public override void Start()
		{
			updateMode = ServiceUpdateMode.NONE;

			_loadAssetService = GetService<LoadAssetService>();
			_assetBundleModel = WaitModel<AssetBundleModel>();
		}

		public override void ModelsReady()
		{
			TextAsset fxLibrariesTextAsset = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, FXLIBRARIES_CONFIG_PATH);
			_fxLibrariesJSON = JSON.CreateFromText(fxLibrariesTextAsset.text);

			// Get all default fxLibrairies path in the fxLibrairy.json
			GetDefaultFxLibraryPaths();

			// Get all override fxLibrairies path in the fxLibrairy.json
			GetOverrideFxLibraryPaths();

			_loadAssetService.DoneWith(FXLIBRARIES_CONFIG_PATH);

			// Load override fxLibraries
			_fxTypesLoaded.Clear();

			int _fxOverrideLibraryPathsLenght = _fxOverrideLibraryPaths != null ? _fxOverrideLibraryPaths.Count : 0;
			for (int i = 0; i < _fxOverrideLibraryPathsLenght; ++i)
			{
				LoadFxLibrary(_fxOverrideLibraryPaths[i]);
			}

			// Load default fxLibraries
			_fxTypesLoaded.Clear();

			int _fxDefaultLibraryPathsLenght = _fxDefaultLibraryPaths != null ? _fxDefaultLibraryPaths.Count : 0;
			for (int i = 0; i < _fxDefaultLibraryPathsLenght; ++i)
			{
				LoadFxLibrary(_fxDefaultLibraryPaths[i]);
			}
		}

		public override void Destroy()
		{
			_fxDefaultLibraries.Clear();

			// Only default library paths are handed back to the asset service here.
			if (_loadAssetService != null && _fxDefaultLibraryPaths != null)
			{
				int fxDefaultLibraryPathsLenght = _fxDefaultLibraryPaths.Count;

				for (int i = 0; i < fxDefaultLibraryPathsLenght; ++i)
				{
					_loadAssetService.DoneWith(_fxDefaultLibraryPaths[i]);
				}

				_fxDefaultLibraryPaths.Clear();
			}

			foreach (var fxPool in _fxTypesToFxPools.Values)
			{
				fxPool.Clear();
			}

			_fxTypesToFxPools.Clear();
		}

		public override void Update()
		{
		}

		protected void GetDefaultFxLibraryPaths()
		{
			_fxDefaultLibraryPaths = null;
			FxLibraryParser.Parse(_fxLibrariesJSON, out _fxDefaultLibraryPaths, "FxLibraries");
		}

		protected virtual void GetOverrideFxLibraryPaths()
		{
		}

		protected void LoadFxLibrary(string fxLibraryPath)
		{
			FxLibrary fxLibrary = (FxLibrary)_loadAssetService.LoadAsset(AssetBundlesHelper.GAMEDATA_ASSETS, fxLibraryPath, AssetType.CUSTOM);

			if (fxLibrary != null)
			{
				FxEnum fxType = FxEnum.NONE;
				StringBuilder stringBuilder = new StringBuilder();
				int fxTypesLenght = fxLibrary.fxTypes.Count;

				for (int i = 0; i < fxTypesLenght; ++i)
				{
					fxType = (FxEnum)fxLibrary.fxTypes[i];

					// Each check makes sure that there are no problems with the FxLibraries
					if (fxType != FxEnum.NONE)
					{
						if (_fxTypesLoaded.Contains(fxType))
						{
							Debug.LogWarning("FxType already loaded (" + fxType + ")");
							continue;
						}

						// An empty prefab path disables the type. If the type is already disabled,
						// it falls through to the pool check below, which skips it as well.
						if (string.IsNullOrEmpty(fxLibrary.prefabPaths[i]) && !_fxTypesDisabled.Contains(fxType))
						{
							_fxTypesDisabled.Add(fxType);
							_fxTypesLoaded.Add(fxType);
							continue;
						}

						if (!_fxTypesToFxPools.ContainsKey(fxType) && !_fxTypesDisabled.Contains(fxType))
						{
							stringBuilder.Length = 0;
							// Turns the prefab path into a path relative to Resources without its
							// extension, using the platform's path separator; for example,
							// "Assets/Resources/Fx/Blast.prefab" becomes "Fx/Blast". Removing the
							// 17-character prefix assumes every prefab path starts with
							// "Assets/Resources/".
							stringBuilder.Append(Path.Combine(Path.GetDirectoryName(fxLibrary.prefabPaths[i]), Path.GetFileNameWithoutExtension(fxLibrary.prefabPaths[i])));
							stringBuilder.Remove(0, "Assets/Resources/".Length);

							_fxTypesToFxPools.Add(fxType, new FxPool(fxType, stringBuilder.ToString(), _loadAssetService.LoadGameObjectAsset(AssetBundlesHelper.PREFABS_ASSETS, stringBuilder.ToString())));
							_fxTypesLoaded.Add(fxType);
						}
					}
					else
					{
						Debug.LogWarning("Invalid entry (" + fxType + ";" + (!string.IsNullOrEmpty(fxLibrary.prefabPaths[i]) ? fxLibrary.prefabPaths[i] : "null") + ")");
					}
				}

				// Every library that loads, override ones included, is kept in
				// _fxDefaultLibraries.
				_fxDefaultLibraries.Add(fxLibrary);
			}
			else
			{
				Debug.LogError("Cannot load this FxLibrary (" + fxLibraryPath + ")");
			}
		}

		public AbstractInGameFxBehaviour GetInGameFxBehaviour(FxEnum fxType, Agent sourceAgent, Agent targetedAgent, float lifetime, params object[] parameters)
		{
			// Returns null when no pool exists for the type or when the pool's Fetch yields null.
			if (_fxTypesToFxPools.ContainsKey(fxType))
			{
				AbstractInGameFxBehaviour fxBehaviour = (AbstractInGameFxBehaviour)_fxTypesToFxPools[fxType].Fetch();

				if (fxBehaviour != null)
				{
					ResetInGameFxBehaviour(fxBehaviour, fxType, sourceAgent, targetedAgent, lifetime, parameters);

					// A previously initialized instance gets Reset after its fields are refreshed,
					// and only then is the object activated.
					if (fxBehaviour.initialized)
					{
						fxBehaviour.Reset();
					}

					fxBehaviour.gameObject.SetActive(true);

					return fxBehaviour;
				}
			}

			return null;
		}

		public AbstractUIFxBehaviour GetUIFxBehaviour(FxEnum fxType, float lifetime, params object[] parameters)
		{
			return null;
		}

		public void ReleaseFxBehaviour(AbstractFxBehaviour fxBehaviour)
		{
			// Behaviours whose type has no pool are not stored.
			if (fxBehaviour != null && _fxTypesToFxPools.ContainsKey(fxBehaviour.fxType))
			{
				_fxTypesToFxPools[fxBehaviour.fxType].Store(fxBehaviour);
			}
		}

		protected virtual void ResetInGameFxBehaviour(AbstractInGameFxBehaviour fxBehaviour, FxEnum fxType, Agent sourceAgent, Agent targetedAgent, float lifetime, params object[] parameters)
		{
			fxBehaviour.fxType = fxType;
			fxBehaviour.sourceAgent = sourceAgent;
			fxBehaviour.targetedAgent = targetedAgent;

			// A lifetime of zero or less keeps the behaviour's current lifetime value.
			if (lifetime > 0)
			{
				fxBehaviour.lifetime = lifetime;
			}
		}
	}
}
