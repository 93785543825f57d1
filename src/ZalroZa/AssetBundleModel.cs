using Valmetec.Model;

namespace ZalroZa
{
	/**
	 * State of the asset bundles: READY once the AssetBundleService has loaded them.
	 */
	public class AssetBundleModel : AbstractStateModel
	{
	}
}
