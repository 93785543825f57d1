/*
 * Initializes asset bundles behind a loading indicator. Execute opens a loading entry and starts
 * the bundle service. The service's progress signal then updates that entry, and its initialized
 * or download-done signal closes the entry and marks the bundle model INITIALIZED. The handlers
 * are bound in CreationComplete, so CreationComplete must run before Execute for the signals to
 * reach them.
 */
using ZalroZa;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Service;

namespace CyneTor.Controller {
    public class AssetBundlesInitializationController : AbstractController {
        private AssetBundleService _assetBundleService;
        private LoadingService _loadingService;
        private AssetBundleModel _assetBundleModel;

        /// <summary>
        /// Starts as uint.MaxValue; Execute replaces it with the id from StartLoading, and every
        /// handler uses whatever id is stored here.
        /// </summary>
        private uint _loadId = 4294967295;

        public AssetBundlesInitializationController() {
        }

        public override void CreationComplete() {
            _assetBundleService = GetService<AssetBundleService>();
            _loadingService = GetService<LoadingService>();
            _assetBundleModel = GetModel<AssetBundleModel>();

            _assetBundleService.initialized.Bind(OnAssetBundlesServiceInitialized);
            _assetBundleService.bundleDownload.Bind(OnBundleDownloadUpdate);
            _assetBundleService.bundleDownloadDone.Bind(OnBundleDownloadDone);
        }

        public override void Execute() {
            _loadId = _loadingService.StartLoading();
            _assetBundleService.Initialize(true);
        }

        private void OnAssetBundlesServiceInitialized(bool success) {
            // Initialization takes the same completion path as a finished download, so either
            // signal closes the loading entry and marks the model initialized.
            OnBundleDownloadDone(true);
        }

        private void OnBundleDownloadUpdate(float progression) {
            // Scales progress to a percentage and wraps it below 100: 0.42 gives 42, and 1.25
            // gives 25.
            _loadingService.UpdateLoadingProgression(_loadId, progression * 100 % 100);
        }

        private void OnBundleDownloadDone(bool success) {
            _loadingService.StopLoading(_loadId);
            _assetBundleModel.state = ModelState.INITIALIZED;
        }

        public override void Reset() {
        }
    }
}
