/*
 * Loads Unity assets by path and type, from Resources when no bundle is named and otherwise from
 * an asset bundle. GetBundle reuses a bundle that is already loaded and otherwise loads it from
 * StreamingAssets. Each asset found is remembered by its path so DoneWith can release it. The
 * typed helpers only cast LoadAsset's result, giving null for a missing asset or one of another
 * type.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Valmetec.Service;

namespace ZalroZa
{
	/**
	 * Loads assets by path from an asset bundle (loaded on first use if the AssetBundleService has not)
	 * or, for a null or empty bundle, from the unbundled Resources; DoneWith(path) releases the asset.
	 */
	public class LoadAssetService : AbstractService
	{
		public static string GAMEINFO_ASSETBUNDLE = "gamedata_assets";

		/// <summary>
		/// Keyed by path alone, so loading the same path again, from any bundle, replaces the
		/// entry.
		/// </summary>
		private Dictionary<string, Object> _pathToAsset = new Dictionary<string, Object>();

		public override void Start() { }

		public override void Update() { }

		public override void Destroy()
		{
			// Forgets the assets without unloading them.
			_pathToAsset.Clear();
		}

		public TextAsset LoadTextAsset(string bundle, string path)
		{
			return LoadAsset(bundle, path, AssetType.TEXT_ASSET) as TextAsset;
		}

		public Sprite LoadSpriteAsset(string path)
		{
			return LoadAsset(null, path, AssetType.SPRITE) as Sprite;
		}

		public GameObject LoadGameObjectAsset(string bundle, string path)
		{
			return LoadAsset(bundle, path, AssetType.PREFAB_ASSET) as GameObject;
		}

		public Material LoadMaterialAsset(string bundle, string path)
		{
			return LoadAsset(bundle, path, AssetType.MATERIAL_ASSET) as Material;
		}

		public Object LoadAsset(string bundle, string path, AssetType type = AssetType.OBJECT_ASSET)
		{
			System.Type systemType = SystemType(type);
			Object asset;
			if (string.IsNullOrEmpty(bundle))
			{
				asset = Resources.Load(path, systemType);
			}
			else
			{
				AssetBundle assetBundle = GetBundle(bundle);
				// A bundle that fails to load yields a null asset, which is then not cached.
				asset = assetBundle == null ? null : assetBundle.LoadAsset(path, systemType);
			}

			if (asset != null)
				_pathToAsset[path] = asset;
			return asset;
		}

		/**
		 * release the asset loaded for this path.
		 */
		public void DoneWith(string path)
		{
			Object asset;
			// Unknown or already released paths are ignored.
			if (!_pathToAsset.TryGetValue(path, out asset))
				return;

			_pathToAsset.Remove(path);
			// Resources.UnloadAsset cannot unload GameObjects, so a prefab is only forgotten.
			if (!(asset is GameObject))
				Resources.UnloadAsset(asset);
		}

		public static AssetBundle GetBundle(string name)
		{
			foreach (AssetBundle loaded in AssetBundle.GetAllLoadedAssetBundles())
			{
				// Matches on the bundle's name, so a bundle loaded earlier, for example during
				// AssetBundleService.Initialize, is reused instead of loaded again.
				if (loaded.name == name)
					return loaded;
			}
			return AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, name));
		}

		private static System.Type SystemType(AssetType type)
		{
			switch (type)
			{
				case AssetType.TEXT_ASSET: return typeof(TextAsset);
				case AssetType.PREFAB_ASSET: return typeof(GameObject);
				case AssetType.MATERIAL_ASSET: return typeof(Material);
				case AssetType.SPRITE_ASSET: return typeof(Sprite);
				// Any other type loads as a plain Object.
				default: return typeof(Object);
			}
		}
	}
}
