using System.Collections.Generic;
using Json.Parser;
using Signal;
using UnityEngine;
using Valmetec.Service;

namespace ZalroZa
{
	/**
	 * Loads the asset bundles named in the manifest, the unbundled text asset { "bundles": [ names ] },
	 * signalling the progress after each bundle, then the end of the download and the initialization.
	 */
	public class AssetBundleService : AbstractService
	{
		public static readonly string MANIFEST_PATH = "AssetBundles";

		private Signal<bool> _initialized = new Signal<bool>();
		public Signal<bool> initialized { get { return _initialized; } }

		private Signal<float> _bundleDownload = new Signal<float>();
		public Signal<float> bundleDownload { get { return _bundleDownload; } }

		private Signal<bool> _bundleDownloadDone = new Signal<bool>();
		public Signal<bool> bundleDownloadDone { get { return _bundleDownloadDone; } }

		public override void Start() { }

		public override void Update() { }

		public override void Destroy() { }

		/**
		 * download: load every bundle now; else they load on first use (LoadAssetService).
		 */
		public void Initialize(bool download)
		{
			bool success = true;
			if (download)
			{
				TextAsset manifest = Resources.Load<TextAsset>(MANIFEST_PATH);
				// A missing manifest gives an empty list, so the loop is skipped and success stays
				// false.
				List<string> bundles = manifest == null ? new List<string>() : JSON.CreateFromText(manifest.text).ToStringList("bundles");
				success = manifest != null;
				if (!success)
					Debug.LogError("Missing asset bundle manifest " + MANIFEST_PATH);

				for (int i = 0; i < bundles.Count; i++)
				{
					// Uses &= so the loop keeps going after a failed bundle. Progress still
					// reaches 1, and one failure makes the result false.
					success &= LoadAssetService.GetBundle(bundles[i]) != null;
					// Example: with 4 bundles, progress is 0.25, 0.5, 0.75, 1. An empty list sends
					// no progress.
					_bundleDownload.Execute((i + 1f) / bundles.Count);
				}
				_bundleDownloadDone.Execute(success);
			}
			// Also fires without a download, then always with true.
			_initialized.Execute(success);
		}
	}
}
