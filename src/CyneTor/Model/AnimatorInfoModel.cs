/*
 * Forwards animator hash lookups to the AnimatorInfo in manStdArdAnimatorInfo. That field must be
 * assigned before either method is called, or the call throws a NullReferenceException.
 */
using Valmetec.Model;
using CyneTor.Type;

namespace CyneTor.Model
{
    public class AnimatorInfoModel : AbstractStateModel
    {
        public AnimatorInfo manStdArdAnimatorInfo;

        public string GetFullNamePathFromFullNameHash(int fullHashPath)
        {
            return manStdArdAnimatorInfo.GetFullNamePathFromFullNameHash(fullHashPath);
        }

        public bool TryGetFullNameFromLayer(int fullHashPath, int layer, out string fullNamePath)
        {
            return manStdArdAnimatorInfo.TryGetFullNameFromLayer(fullHashPath, layer, out fullNamePath);
        }
    }
}
