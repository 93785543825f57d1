using UnityEngine;

namespace Fentanor.AI.Controller
{
    [AddComponentMenu("Fentanor/Environment/ForceFPSController")]
    /// <summary>
    /// ForceFPSController is a helper class designed to force the targeted FPS of the 
    /// application, vsync is always disabled on mobile platforms.
    /// </summary>
    public class ForceFPSController : MonoBehaviour
    {
        public int targetFrameRate = 60;

        public int vsyncCount = 0;

        private void Awake()
        {
            // On mobile, vsync is forced to 0 whatever the field says. On other platforms a
            // non-zero vSyncCount makes Unity ignore targetFrameRate.
            if (Application.isMobilePlatform) QualitySettings.vSyncCount = 0;
            else QualitySettings.vSyncCount = vsyncCount;

            Application.targetFrameRate = targetFrameRate;
        }
    }
}
